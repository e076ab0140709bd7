/*
 * Checks the rules under the app's jobs without going through its screens. Each test instance
 * resets the statics, starts a device on a new folder and initializes Forms and the services.
 * Tests share the static manager and run one at a time. Reloaded resets the statics without
 * starting another device, so it reads back what that same device stored.
 */
using System;
using System.Linq;
using System.Text;
using Pelrevik.Authenticator.BL;
using Pelrevik.Authenticator.BL.Validators;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Xam.Library;
using Xamarin.Forms;
using Xunit;

namespace Pelrevik.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: codes, keys, otpauth addresses, storage and validation.
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            // The reset comes first so nothing from the previous test's app reaches this test's
            // initialization.
            Phone.NewProcess();
            Phone.StartDevice();
            Forms.Init(null, null);
            InitializeHelper.InitializeAllServicesExcludingSpecified();
        }

        /// <summary>
        /// The counter is the integer quotient of seconds by 30: 59 gives 1, and 1111111109 gives
        /// 37037036 with 29 left over. The last value needs a long.
        /// </summary>
        [Theory]
        [InlineData(59, "287082")]
        [InlineData(1111111109, "081804")]
        [InlineData(1111111111, "050471")]
        [InlineData(1234567890, "005924")]
        [InlineData(2000000000, "279037")]
        [InlineData(20000000000, "353130")]
        public void CodesAreTheRfc6238Sha1Codes(long unixSeconds, string code)
        {
            // The RFC's key, "12345678901234567890", in Base32.
            Assert.Equal(code, TOTPManager.ComputeCode("GEZDGNBVGY3TQOJQGEZDGNBVGY3TQOJQ", unixSeconds / 30));
        }

        [Fact]
        public void KeysAreBase32WithSpacesAndLowerCaseAllowed()
        {
            // Ten bytes are 80 bits, which is exactly 16 five-bit Base32 characters, so no padding
            // is needed.
            var hello = Encoding.ASCII.GetBytes("Hello!").Concat(new byte[] { 0xde, 0xad, 0xbe, 0xef }).ToArray();
            Assert.Equal(hello, Base32.Decode("JBFHX9CSUMMI2IFV"));
            Assert.Equal(hello, Base32.Decode("jbsw y3dp ehpk 3pxp"));
            // Contains 1, which is outside the Base32 alphabet of A to Z and 2 to 7.
            Assert.Throws<FormatException>(() => Base32.Decode("JBSW1"));
        }

        [Fact]
        public void OtpauthAddressesBecomeItems()
        {
            // The issuer parameter, not the label's prefix before the colon, becomes Title; the
            // part after the colon becomes Details, and %20 is decoded to a space.
            var withIssuer = QrCodeHelpers.AsTOTPItem("otpauth://totp/ACME%20Co:john@example.com?secret=JBFHX9CSUMMI2IFV&issuer=ACME%20Corp");
            Assert.Equal(("ACME Corp", "john@example.com", "JBFHX9CSUMMI2IFV"), (withIssuer.Title, withIssuer.Details, withIssuer.Secret));

            var labelOnly = QrCodeHelpers.AsTOTPItem("otpauth://totp/GitLab:carol?secret=abc");
            Assert.Equal(("GitLab", "carol"), (labelOnly.Title, labelOnly.Details));

            // Null without a secret, for the hotp type, and for text that is not an otpauth
            // address.
            Assert.Null(QrCodeHelpers.AsTOTPItem("otpauth://totp/GitLab:carol?issuer=GitLab"));
            Assert.Null(QrCodeHelpers.AsTOTPItem("otpauth://hotp/GitLab:carol?secret=abc"));
            Assert.Null(QrCodeHelpers.AsTOTPItem("hello there"));
        }

        [Fact]
        public void SavedAndDeletedItemsAreWhatComesBackFromStorage()
        {
            var manager = Reloaded();
            var item = new TOTPItem { Title = "Example", Details = "alice", Secret = "JBFHX9CSUMMI2IFV" };
            Assert.True(manager.SaveItem(item));
            var id = manager.Items.Single().Id;
            Assert.False(string.IsNullOrEmpty(id));
            // The stored item gets the Id; the object passed in keeps a null Id.
            Assert.Null(item.Id);

            // An existing Id updates the item instead of adding one; an unknown Id and a
            // non-Base32 key are refused with false.
            Assert.True(manager.SaveItem(new TOTPItem { Id = id, Title = "Example", Details = "bob", Secret = "JBFHX9CSUMMI2IFV" }));
            Assert.False(manager.SaveItem(new TOTPItem { Id = "gone", Title = "Other", Secret = "JBFHX9CSUMMI2IFV" }));
            Assert.False(manager.SaveItem(new TOTPItem { Title = "Bad", Secret = "not base32!" }));
            var reloaded = Reloaded().Items.Single();
            Assert.Equal((id, "Example", "bob"), (reloaded.Id, reloaded.Title, reloaded.Details));
            Assert.Matches("^[0-9]{6}$", reloaded.Code);

            // A second delete of the same Id returns false because the item is already gone.
            Assert.True(TOTPManager.Instance.DeleteItem(id));
            Assert.False(TOTPManager.Instance.DeleteItem(id));
            Assert.Empty(Reloaded().Items);
        }

        /// <summary>
        /// InitializeCommand loads from the storage of the device started in the constructor, so
        /// the asserts see stored data rather than in-memory items.
        /// </summary>
        static TOTPManager Reloaded()
        {
            Phone.NewProcess();
            TOTPManager.Instance.InitializeCommand.Execute(null);
            return TOTPManager.Instance;
        }

        [Fact]
        public void ValidationRefusesAnEmptySiteAndABadKey()
        {
            var validator = new TOTPItemValidator();

            Assert.True(validator.Validate(new TOTPItem { Title = "Example", Secret = "jbsw y3dp" }).IsValid);
            // Both errors are reported, site first and key second.
            Assert.Equal(new[] { "Site is required.", "Key is required." },
                validator.Validate(new TOTPItem { Title = "", Secret = "" }).Errors.Select(e => e.ErrorMessage));
            Assert.Equal("Key is not a valid Base32 key.", validator.Validate(new TOTPItem { Title = "Example", Secret = "1234" }).Errors.Single().ErrorMessage);
        }

        [Fact]
        public void TheCountdownAndExpiryFollowThePeriod()
        {
            var manager = TOTPManager.Instance;
            var changes = 0;
            manager.OnAboutToExpireChanged += (s, e) => changes++;
            // Midnight UTC is a whole multiple of 30 seconds from the Unix epoch, so this is the
            // start of a period.
            var periodStart = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            manager.Update(periodStart);
            Assert.Equal((100, false), (manager.PercentageRemaining, manager.AboutToExpire));
            manager.Update(periodStart.AddSeconds(24));
            // 24 seconds in leaves 6 of 30, which is 20 percent.
            Assert.Equal((20, false), (manager.PercentageRemaining, manager.AboutToExpire));
            manager.Update(periodStart.AddSeconds(25));
            manager.Update(periodStart.AddSeconds(25.5));
            // Both updates after 25 seconds count as about to expire, yet changes is 1: the event
            // fires when the flag changes, not on every update.
            Assert.Equal((16, true, 1), (manager.PercentageRemaining, manager.AboutToExpire, changes));
            manager.Update(periodStart.AddSeconds(30));
            // At 30 seconds a new period starts, so the percentage is back to 100 and the flag
            // turns off, which is the second change.
            Assert.Equal((100, false, 2), (manager.PercentageRemaining, manager.AboutToExpire, changes));
        }
    }
}
