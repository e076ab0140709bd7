/*
 * Makes DependencyService resolve ITextToSpeechService to this class once Initialize runs; the
 * interface declares no members to implement.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class TextToSpeechServiceImplementation : ITextToSpeechService
    {
        public static void Initialize()
        {
            new TextToSpeechServiceImplementation();
            DependencyService.Register<ITextToSpeechService, TextToSpeechServiceImplementation>();
        }
    }
}
