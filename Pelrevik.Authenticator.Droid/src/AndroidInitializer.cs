/*
 * Prism platform initializer that registers FingerprintPatchedImplementation as
 * IFingerprintPatched in the Unity container, so shared code gets the Android fingerprint sensor.
 */
using Pelrevik.Authenticator.Droid.Services;
using Pelrevik.Authenticator.Services;
using Prism.Unity;
using Unity;

namespace Pelrevik.Authenticator.Droid
{
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IUnityContainer container)
        {
            container.RegisterType<IFingerprintPatched, FingerprintPatchedImplementation>();
        }
    }
}
