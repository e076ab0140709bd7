/*
 * Empty interface under which PlatformLoggerFactoryImplementation registers itself with
 * DependencyService.
 */
namespace Pelrevik.Xam.Library.Services
{
    public interface IPlatformLoggerFactory
    {
    }
}
