/*
 * The default theme service: it loads both dictionaries from the base URIs when constructed.
 */
namespace Plugin.Sdk.Wpf.Services
{
    public class ResourceService : BaseResourceService
    {
        #region Ctor

        public ResourceService()
        {
            Load();
        }

        #endregion
    }
}
