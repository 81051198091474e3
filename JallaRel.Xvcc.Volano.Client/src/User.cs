namespace JallaRel.Xvcc.Volano.Client
{
    /// <summary>
    /// A chat user, shown as its nick.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Profile may be empty, as for users known only by nick.
        /// </summary>
        public User(string nick, string profile)
        {
            this.Nick = nick;
            this.Profile = profile;
        }

        public string Nick { get; private set; }

        public string Profile { get; private set; }

        public override string ToString()
        {
            return this.Nick;
        }
    }
}
