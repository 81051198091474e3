namespace JallaRel.Xvcc.Volano.Client
{
    /// <summary>
    /// Whom a channel event is about.
    /// </summary>
    public enum EventDetails
    {
        /// <summary>
        /// The event concerns Myself, the user the channel was created for.
        /// </summary>
        Self,
        OtherUser
    }
}
