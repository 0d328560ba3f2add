namespace Clients.Method.Interfaces
{
    public interface IPurchaseClient
    {
        /// <summary>
        /// A short pay link from the Method service, or null when it gives none.
        /// </summary>
        string GetShortLink();
    }
}
