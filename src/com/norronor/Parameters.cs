namespace com.norronor
{
    /// <summary>
    /// Payload of ParametersEventArgs: the page's parameters for the game. The game reads none.
    /// </summary>
    public class Parameters
    {
    }
}
