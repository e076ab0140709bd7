// Stand-in for the Resource classes of the Android libraries that the app's Resource.designer.cs
// assigns at start (AndroidHUD, NGraphics.Android, Plugin.Fingerprint, Splat, Xamarin.Forms.Platform.Android,
// ZXing.Mobile, ZXing.Net.Mobile.Forms.Android): the fields it sets, no more.
#pragma warning disable 1591

namespace AndroidHUD
{
	public partial class Resource
	{
		public partial class Attribute
		{
			/// <summary>
			/// Each id here starts at 0 and takes a value only when the app's Resource.designer.cs
			/// assigns it; in the real libraries the same fields start with the ids from each
			/// library's own build.
			/// </summary>
			public static int ahBarColor = 0;
			public static int ahBarLength = 0;
			public static int ahBarWidth = 0;
			public static int ahCircleColor = 0;
			public static int ahDelayMillis = 0;
			public static int ahRadius = 0;
			public static int ahRimColor = 0;
			public static int ahRimWidth = 0;
			public static int ahSpinSpeed = 0;
			public static int ahText = 0;
			public static int ahTextColor = 0;
			public static int ahTextSize = 0;
		}

		public partial class Drawable
		{
			public static int ic_errorstatus = 0;
			public static int ic_successstatus = 0;
			public static int roundedbg = 0;
			public static int roundedbgdark = 0;
		}

		public partial class Id
		{
			public static int loadingImage = 0;
			public static int loadingProgressBar = 0;
			public static int loadingProgressWheel = 0;
			public static int textViewStatus = 0;
		}

		public partial class Layout
		{
			public static int loading = 0;
			public static int loadingimage = 0;
			public static int loadingprogress = 0;
		}

		public partial class String
		{
			public static int library_name = 0;
		}

		public partial class Styleable
		{
			public static int[] ProgressWheel = new int[] { 2130772310, 2130772311, 2130772312, 2130772313, 2130772314, 2130772315, 2130772316, 2130772317, 2130772318, 2130772319, 2130772320, 2130772321 };
			public static int ProgressWheel_ahBarColor = 3;
			public static int ProgressWheel_ahBarLength = 11;
			public static int ProgressWheel_ahBarWidth = 10;
			public static int ProgressWheel_ahCircleColor = 8;
			public static int ProgressWheel_ahDelayMillis = 7;
			public static int ProgressWheel_ahRadius = 9;
			public static int ProgressWheel_ahRimColor = 4;
			public static int ProgressWheel_ahRimWidth = 5;
			public static int ProgressWheel_ahSpinSpeed = 6;
			public static int ProgressWheel_ahText = 0;
			public static int ProgressWheel_ahTextColor = 1;
			public static int ProgressWheel_ahTextSize = 2;
		}
	}
}

namespace NGraphics.Android
{
	public partial class Resource
	{
		public partial class String
		{
			public static int library_name = 0;
		}
	}
}

namespace Plugin.Fingerprint
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public static int fingerprint_white = 0;
		}

		public partial class Id
		{
			public static int fingerprint_btnCancel = 0;
			public static int fingerprint_btnFallback = 0;
			public static int fingerprint_imgFingerprint = 0;
			public static int fingerprint_txtReason = 0;
		}

		public partial class Layout
		{
			public static int FingerprintDialog = 0;
		}
	}
}

namespace Splat
{
	public partial class Resource
	{
		public partial class String
		{
			public static int library_name = 0;
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public partial class Resource
	{
		public partial class Attribute
		{
			public static int actionBarSize = 0;
		}
	}
}

namespace ZXing.Net.Mobile.Forms.Android
{
	public partial class Resource
	{
		public partial class Layout
		{
			public static int zxingscanneractivitylayout = 0;
			public static int zxingscannerfragmentlayout = 0;
		}

		public partial class String
		{
			public static int library_name = 0;
		}
	}
}

namespace ZXing.Mobile
{
	public partial class Resource
	{
		public partial class Id
		{
			public static int contentFrame = 0;
		}

		public partial class Layout
		{
			public static int zxingscanneractivitylayout = 0;
			public static int zxingscannerfragmentlayout = 0;
		}
	}
}
