using System.Windows;
using System.Windows.Controls;

namespace JallaRel.Xvcc.WpfUI
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
    }
}
