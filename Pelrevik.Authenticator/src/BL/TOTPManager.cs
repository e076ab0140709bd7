/*
 * Holds the accounts in one shared instance and keeps their six-digit time-based codes current.
 * InitializeCommand loads the accounts once from secure storage as JSON. SaveItem and DeleteItem
 * change the observable Items and write the list back. Turning EnableUpdate on runs Update every
 * second, which recomputes codes when the 30-second counter advances and raises events for the
 * countdown and the final-five-seconds state. ComputeCode derives a code from a Base32 secret and
 * a counter through the crypto service's HMAC.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Windows.Input;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Xam.Library.Helpers;
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.BL
{
    /// <summary>
    /// Keeps the saved accounts and their current codes (RFC 6238: HMAC-SHA1, 30 second periods,
    /// 6 digits); the accounts are stored through the secure storage service.
    /// </summary>
    public class TOTPManager
    {
        private const string StorageKey = "totp_items";
        private const int PeriodSeconds = 30;
        private const int AboutToExpireSeconds = 5;

        private static TOTPManager _instance;

        private bool _loaded;
        private bool _enableUpdate;
        /// <summary>
        /// Each time updates are enabled they get a new generation, and a timer whose generation is
        /// no longer current stops. Turning updates off and on quickly therefore leaves only the
        /// newest timer running.
        /// </summary>
        private int _timerGeneration;
        /// <summary>
        /// -1 matches no real counter, so the first Update always recomputes every code.
        /// </summary>
        private long _counter = -1;

        private TOTPManager()
        {
            InitializeCommand = new Command(Load);
            // Any change to the collection raises OnItemsChanged.
            Items.CollectionChanged += (sender, e) => OnItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public static TOTPManager Instance => _instance ?? (_instance = new TOTPManager());

        public event EventHandler OnItemsChanged;
        public event EventHandler OnAboutToExpireChanged;
        public event EventHandler OnPercentageRemainingChanged;

        /// <summary>
        /// Loads the stored accounts; only the first execution reads storage.
        /// </summary>
        public ICommand InitializeCommand { get; }

        public ObservableCollection<TOTPItem> Items { get; } = new ObservableCollection<TOTPItem>();

        public bool AboutToExpire { get; private set; }

        /// <summary>
        /// The share of the current period still to run, from 100 down to 3.
        /// </summary>
        public int PercentageRemaining { get; private set; }

        /// <summary>
        /// While true, a timer refreshes the codes and the countdown every second.
        /// </summary>
        public bool EnableUpdate
        {
            get => _enableUpdate;
            set
            {
                if (_enableUpdate == value)
                {
                    return;
                }

                _enableUpdate = value;
                if (!value)
                {
                    return;
                }

                // Refreshes at once, so the values are current before the first tick a second
                // later.
                Update(DateTime.UtcNow);
                var generation = ++_timerGeneration;
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    // Returning false stops the timer: either updates were turned off or a newer
                    // timer has replaced this one.
                    if (!_enableUpdate || generation != _timerGeneration)
                    {
                        return false;
                    }

                    Update(DateTime.UtcNow);
                    return true;
                });
            }
        }

        public TOTPItem GetItemById(string id) => Items.FirstOrDefault(item => item.Id == id);

        /// <summary>
        /// Adds an item without an Id under a new Id, or updates the one with its Id, then stores
        /// the accounts; false when the item cannot be saved.
        /// </summary>
        public bool SaveItem(TOTPItem item)
        {
            try
            {
                // No Id means a new item; an Id that matches no saved item gives false.
                var stored = string.IsNullOrEmpty(item.Id) ? new TOTPItem() : GetItemById(item.Id);
                if (stored == null)
                {
                    return false;
                }

                // Computed before anything changes, so a key that fails to decode throws here and
                // leaves the list and storage untouched.
                var code = ComputeCode(item.Secret, CounterAt(DateTime.UtcNow));
                PropertyHelper.CopyAllProperties(stored, item);
                // Code and expiry state are set after the property copy so they follow the current
                // period.
                stored.Code = code;
                stored.AboutToExpire = AboutToExpire;
                if (string.IsNullOrEmpty(stored.Id))
                {
                    stored.Id = Guid.NewGuid().ToString("N");
                    Items.Add(stored);
                }

                Store();
                return true;
            }
            catch (Exception ex)
            {
                ex.Report(Xamarin.Insights.Severity.Error);
                return false;
            }
        }

        public bool DeleteItem(string id)
        {
            var item = GetItemById(id);
            if (item == null || !Items.Remove(item))
            {
                return false;
            }

            Store();
            return true;
        }

        /// <summary>
        /// Brings codes, countdown and expiry state to the given time; each event is raised only
        /// when its value changes.
        /// </summary>
        internal void Update(DateTime utcNow)
        {
            var counter = CounterAt(utcNow);
            if (counter != _counter)
            {
                _counter = counter;
                foreach (var item in Items)
                {
                    item.Code = ComputeCode(item.Secret, counter);
                }
            }

            // Seconds left in the period, from 30 down to 1. Example: 17 seconds into a period, 13
            // remain and the percentage is 13*100/30 = 43; with 1 second left it is 3.
            var remaining = PeriodSeconds - (int)(UnixSeconds(utcNow) % PeriodSeconds);
            var percentage = remaining * 100 / PeriodSeconds;
            if (percentage != PercentageRemaining)
            {
                PercentageRemaining = percentage;
                OnPercentageRemainingChanged?.Invoke(this, EventArgs.Empty);
            }

            // True in the last 5 seconds, that is once 25 or more seconds of the period have
            // passed.
            var aboutToExpire = remaining <= AboutToExpireSeconds;
            if (aboutToExpire != AboutToExpire)
            {
                AboutToExpire = aboutToExpire;
                foreach (var item in Items)
                {
                    item.AboutToExpire = aboutToExpire;
                }

                OnAboutToExpireChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal static string ComputeCode(string secret, long counter)
        {
            // The counter goes in as 8 bytes, most significant first, hence the reversal on
            // little-endian devices.
            var message = BitConverter.GetBytes(counter);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(message);
            }

            var hash = DependencyService.Get<ICryptoService>().ComputeHmacShaHash(Base32.Decode(secret), message);
            // Dynamic truncation: the low 4 bits of the last byte give an offset from 0 to 15. The
            // four bytes from there form a 31-bit number with the top bit masked off, and its last
            // six decimal digits are kept with zero padding, so 1234 becomes "001234".
            var offset = hash[hash.Length - 1] & 0x0f;
            var binary = (hash[offset] & 0x7f) << 24 | hash[offset + 1] << 16 | hash[offset + 2] << 8 | hash[offset + 3];
            return (binary % 1000000).ToString("D6");
        }

        private static long UnixSeconds(DateTime utcNow) => (long)(utcNow - DateTime.UnixEpoch).TotalSeconds;

        /// <summary>
        /// Example: 59 seconds after the epoch gives counter 1.
        /// </summary>
        private static long CounterAt(DateTime utcNow) => UnixSeconds(utcNow) / PeriodSeconds;

        private void Load()
        {
            if (_loaded)
            {
                return;
            }

            _loaded = true;
            var stored = DependencyService.Get<ISecureStorageService>().GetValue(StorageKey);
            var counter = CounterAt(DateTime.UtcNow);
            // Missing storage gives no items. Codes are computed as the items load, and the first
            // Update recomputes them anyway.
            foreach (var item in stored == null ? new List<TOTPItem>() : JsonSerializer.Deserialize<List<TOTPItem>>(stored))
            {
                item.Code = ComputeCode(item.Secret, counter);
                Items.Add(item);
            }
        }

        private void Store()
        {
            // Only Id, Title, Details, Secret and WebImage are stored; after loading, Code is
            // recomputed and AboutToExpire and Animate start unset.
            var accounts = Items.Select(item => new { item.Id, item.Title, item.Details, item.Secret, item.WebImage });
            DependencyService.Get<ISecureStorageService>().SetValue(StorageKey, JsonSerializer.Serialize(accounts));
        }
    }
}
