namespace com.norronor
{
    /// <summary>
    /// Payload of UserDetailsEventArgs: the portal user who is logged in. The game reads none of
    /// the details.
    /// </summary>
    public class UserDetails
    {
    }
}
