using System.IO;
using System.Threading.Tasks;

namespace Pelrevik.Authenticator.Services
{
    /// <summary>
    /// What the app asks of its platform head.
    /// </summary>
    public interface IAppSpecificService
    {
        string AppVersionName();

        /// <summary>
        /// The picture the user picks in the gallery, or null when none is picked.
        /// </summary>
        Task<Stream> PickImageAsync();
    }
}
