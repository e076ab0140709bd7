/*
 * Drives the whole app end to end on the text device: each fact starts it through Phone, then acts
 * as a user would (tapping, typing, presenting a finger, showing the camera or gallery a QR code,
 * opening the menu) and asserts on the screen text that each action returns. A few facts step onto
 * the UI thread to read Xamarin.Forms elements directly, walking the logical tree with All from
 * the page that DetailPage finds. Accounts are made with the one Base32 key, and the restart fact
 * shares a folder between two launches to check what was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelrevik.Authenticator.BL;
using Pelrevik.Xam.Library.Controls;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace Pelrevik.Tests
{
    /// <summary>
    /// Each job of the app, done on the device as a person does it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The Base32 secret behind every account these facts create, whether typed, scanned or
        /// loaded; the edit fact also expects it back verbatim in the locked key field.
        /// </summary>
        const string Key = "JBSWY3DPEHPK3PXP";

        [Fact]
        public void StartShowsTheLockPageAndAsksForAFingerprint()
        {
            var screen = Phone.Launch().Screen();

            // Before unlocking, the screen shows the lock button, a prompt and a listening sensor;
            // no account list is expected yet.
            Assert.Contains("[button_lock]", screen);
            Assert.Contains("toast: Touch the fingerprint sensor to unlock", screen);
            Assert.Contains("fingerprint sensor: listening", screen);
        }

        [Fact]
        public void OnlyTheEnrolledFingerUnlocks()
        {
            var device = Phone.Launch();

            // A finger that is not enrolled raises an alert; after OK the lock page is back, so
            // each further try starts by tapping the lock button again.
            Assert.Contains("-- alert: Access denied --\nFingerprint not recognized.", device.Finger(false));
            Assert.Contains("[button_lock]", device.Choose("OK"));
            device.Tap("button_lock");
            // Back while the sensor is listening cancels the operation, and that too is reported
            // in an alert that needs OK.
            Assert.Contains("Fingerprint operation canceled.", device.Back());
            device.Choose("OK");
            device.Tap("button_lock");
            // With its default argument, unlike Finger(false), the finger is accepted and the
            // account list opens, still empty.
            var screen = device.Finger();

            Assert.Contains("== Authenticator ==", screen);
            Assert.Contains("No accounts yet", screen);
        }

        [Fact]
        public void TheListShowsEachAccountWithItsCodeAndCountdown()
        {
            var device = Phone.Unlocked();
            device.AddByHand("Example", "alice", Key);
            var screen = device.Choose("OK");

            var now = DateTime.UtcNow;
            // The expected code is computed for now and for two seconds earlier, because the
            // screen may have been drawn in the previous 30-second step: at 59 s past the epoch
            // both give step 1, but at 60 s they give steps 2 and 1.
            var codes = new[] { now.AddSeconds(-2), now }.Select(t => TOTPManager.ComputeCode(Key, (long)(t - DateTime.UnixEpoch).TotalSeconds / 30));
            Assert.Contains(codes, code => screen.Contains($"row: Example | {code} | alice"));
            // Only the shape of the countdown is checked, since its percentage depends on the
            // clock.
            Assert.Matches("progress: [0-9]+%", screen);

            var colours = device.OnUiThread(() =>
            {
                var manager = TOTPManager.Instance;
                // Updates are switched off before Update is given a fixed time, so the reads below
                // see that time's state rather than the clock's.
                manager.EnableUpdate = false;
                // At 27 seconds into a 30-second step only 3 seconds remain, the case in which
                // both the bar and the code are expected to turn red.
                manager.Update(new DateTime(2026, 1, 1, 0, 0, 27, DateTimeKind.Utc));
                var page = DetailPage();
                var list = All(page).OfType<ListView>().Single();
                // The code label is found by its text inside the first row's cell, so that row
                // must be showing the code of manager.Items[0], the one account added.
                var code = All(((ViewCell)list.TemplatedItems[0]).View).OfType<Label>().Single(l => l.Text == manager.Items[0].Code);
                return (All(page).OfType<ColorProgressBar>().Single().BarColor, code.TextColor);
            });
            Assert.Equal(Color.FromHex("FF0000"), colours.BarColor);
            Assert.Equal(Color.FromHex("FF0000"), colours.TextColor);
        }

        /// <summary>
        /// Assumes the main page is a MasterDetailPage whose detail is a NavigationPage; any other
        /// shape throws InvalidCastException here.
        /// </summary>
        static Page DetailPage() => ((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage;

        /// <summary>
        /// Depth first, the element itself before its logical children, recursively; Single over
        /// this sequence therefore fails if a searched type appears twice on the page.
        /// </summary>
        static IEnumerable<Element> All(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        [Fact]
        public void AScannedOtpauthCodeIsAddedAndOtherCodesAreRefused()
        {
            var device = Phone.Unlocked();

            device.Tap("button_green_plus");
            Assert.Contains("camera: on", device.Choose("Scan"));
            // The overlay's texts and flash button lie over the camera view: the grid's last child.
            var scanner = (ContentPage)DetailPage();
            Assert.IsType<ZXingDefaultOverlay>(((Grid)scanner.Content).Children.Last());
            // A QR code holding text that is not an otpauth URI is refused with an alert.
            Assert.Contains("Unable to read QR code.", device.Camera(Phone.Qr("hello")));
            device.Choose("OK");
            device.Tap("New Authenticator");
            device.Choose("Scan");
            // The second try starts from the New Authenticator button rather than the plus button,
            // and this time the URI carries both a label and an issuer.
            var screen = device.Camera(Phone.Qr($"otpauth://totp/GitLab:carol@example.com?secret={Key}&issuer=GitLab"));

            Assert.Contains("-- alert: Success --\nAuthenticator Item was scanned successfully.", screen);
            Assert.Contains("row: GitLab | ", screen);
            // After a good scan the camera is released, so its on line is gone.
            Assert.DoesNotContain("camera: on", screen);
        }

        [Fact]
        public void AnOtpauthCodeIsAddedFromTheGallery()
        {
            var device = Phone.Unlocked();

            device.Tap("New Authenticator");
            Assert.Contains("gallery: open", device.Choose("Load"));
            // This URI has no issuer parameter, so the row name Mastodon can only come from the
            // label before the colon.
            var screen = device.Gallery(Phone.Qr($"otpauth://totp/Mastodon:dave?secret={Key}"));

            Assert.Contains("Authenticator Item was created successfully.", screen);
            Assert.Contains("row: Mastodon | ", screen);
        }

        [Fact]
        public void AnAccountAddedByHandIsValidatedThenSaved()
        {
            var device = Phone.Unlocked();

            // An empty site is refused first; after OK the fields keep their values, so only the
            // site and then the key are retyped.
            Assert.Contains("Site is required.", device.AddByHand("", "alice", Key));
            device.Choose("OK");
            device.Type("site name", "Example");
            device.Type("abcd efgh ijkl mnop", "not base32!");
            Assert.Contains("Key is not a valid Base32 key.", device.Tap("New Authenticator"));
            device.Choose("OK");
            // The same key in lower case and with spaces is accepted, where "not base32!" was not.
            device.Type("abcd efgh ijkl mnop", "jbsw y3dp ehpk 3pxp");
            // Saving a new account by hand reports "updated", unlike the gallery path, which
            // reports "created".
            Assert.Contains("Authenticator Item was updated successfully.", device.Tap("New Authenticator"));
            var screen = device.Choose("OK");

            Assert.Contains("== Authenticator ==", screen);
            Assert.Contains("row: Example | ", screen);
        }

        [Fact]
        public void AnAccountIsEditedWithItsKeyLocked()
        {
            var device = Phone.Unlocked();
            device.AddByHand("Example", "alice", Key);
            device.Choose("OK");

            // Hold opens the row's menu and picks Edit; the key field must show the saved key,
            // marked as locked.
            Assert.Contains($"field \"abcd efgh ijkl mnop\": {Key} (locked)", device.Hold("Example", "Edit"));
            // Typing into a locked field makes the device throw rather than change the text.
            Assert.Throws<InvalidOperationException>(() => device.Type("abcd efgh ijkl mnop", "AAAA"));
            device.Type("username", "bob");
            device.Tap("New Authenticator");
            var screen = device.Choose("OK");

            // A six-digit code shows the key still works after the edit, and the absence of alice
            // shows the user name was replaced, not added alongside.
            Assert.Matches(@"row: Example \| [0-9]{6} \| bob", screen);
            Assert.DoesNotContain("alice", screen);
        }

        [Fact]
        public void AnAccountIsDeletedOnlyWhenConfirmed()
        {
            var device = Phone.Unlocked();
            device.AddByHand("Example", "alice", Key);
            device.Choose("OK");

            Assert.Contains("Are you sure you want to delete this item?", device.Hold("Example", "Delete"));
            // Cancel leaves the row in place, so the delete has to be asked for again before
            // Confirm.
            Assert.Contains("row: Example", device.Choose("Cancel"));
            device.Hold("Example", "Delete");
            var screen = device.Choose("Confirm");

            Assert.DoesNotContain("row: Example", screen);
            Assert.Contains("No accounts yet", screen);
        }

        [Fact]
        public void TheMenuSwapsTheDetailPage()
        {
            var device = Phone.Unlocked();

            // The menu must list HOME immediately followed by ABOUT.
            Assert.Contains("row: HOME\nrow: ABOUT", device.OpenMenu());
            Assert.Contains("== About ==", device.Tap("ABOUT"));
            device.OpenMenu();
            Assert.Contains("== Authenticator ==", device.Tap("HOME"));
        }

        [Fact]
        public void AboutShowsTheDeviceAndTheAppVersion()
        {
            var device = Phone.Unlocked();
            device.OpenMenu();
            var screen = device.Tap("ABOUT");

            // The model and OS lines are the values the text device reports, not those of a real
            // phone.
            Assert.Contains("Device model:\nPelrevik Text Device", screen);
            Assert.Contains("Device OS version:\n8.1.0", screen);
            Assert.Contains("Version:\n1.0", screen);
        }

        [Fact]
        public void SavedAccountsAreThereAfterARestart()
        {
            // One folder serves two launches, so whatever the first launch saved has to be read
            // back by the second.
            var folder = Phone.NewFolder();
            Phone.Unlocked(folder).AddByHand("Example", "alice", Key);

            // Nothing is added in the second launch; the row can only come from storage.
            var screen = Phone.Unlocked(folder).Screen();

            Assert.Contains("row: Example | ", screen);
        }

        [Fact]
        public void AnUnobservedTaskErrorShowsTheCrashPage()
        {
            // Fault raises an unobserved task error carrying this message, and the screen must
            // then show the crash page with that text.
            var screen = Phone.Unlocked().Fault("Something broke");

            Assert.Contains("Unexpected Error", screen);
            Assert.Contains("Something broke", screen);
        }

        [Fact]
        public void LowMemoryIsReported()
        {
            var device = Phone.Launch();
            device.LowMemory();

            // The Insights stub writes reports as error log lines tagged Insights, so a Critical
            // report of a plain Exception shows up as this line.
            Assert.Contains("E/Insights: Critical: Exception: Memory Warning", device.LogLines);
        }
    }
}
