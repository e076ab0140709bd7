/*
 * Declares no members; NullCompressorServiceImplementation is registered under it.
 */
namespace Pelrevik.Xam.Library.Services
{
    public interface ICompressorService
    {
    }
}
