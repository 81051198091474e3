namespace JallaRel.Xvcc.Volano.Client
{
    /// <summary>
    /// A private chat that another user opened, named after that user.
    /// </summary>
    public class Query
    {
        /// <summary>
        /// Name is the nick of the user who opened it.
        /// </summary>
        internal Query(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
