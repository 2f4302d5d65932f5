/*
 * Starts the engine on Android. The launcher activity hands native code two tables of class names
 * and builds the command-line arguments from an optional intent extra. It then calls each linked
 * module's OnInitialize through reflection, installs a layout listener, and runs MainLoop.Start
 * before the base activity's OnCreate. The tables are passed as pinned pointers, so registration
 * and everything after it happens inside the fixed blocks. The nested KeyboardListener compares
 * the visible window height on each layout pass and reports soft-keyboard show and hide events to
 * the engine's InputManager.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Ixtarex.Engine;
using System;
using System.IO;
using System.Reflection;
using System.Linq;

namespace XaLaunchGARRONIA
{
	/// <summary>
	/// Because these configuration changes are listed, Android delivers them to the running
	/// activity instead of destroying and recreating it, so OnCreate and the engine start run once
	/// per activity instance. SingleTop keeps a launch intent from stacking a second copy while
	/// this one is on top.
	/// </summary>
	[Activity (Label = "@string/icon_label", MainLauncher = true,
		ResizeableActivity = false,
		ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorLandscape,
		Theme = "@style/Theme.acp.notitlebar.fullscreen",
		ConfigurationChanges = Android.Content.PM.ConfigChanges.Mcc | Android.Content.PM.ConfigChanges.Mnc | Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.Touchscreen | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Navigation | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.UiMode | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize | Android.Content.PM.ConfigChanges.Density | Android.Content.PM.ConfigChanges.LayoutDirection | Android.Content.PM.ConfigChanges.FontScale,
		LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
		MultiProcess = false,
		Name="com.ixtarex.android.XamarinMainActivity")]
	public class XamarinMainActivity : Com.Ixtarex.Android.MainActivity
	{
		/// <summary>
		/// Packed table of zero-terminated byte strings, read through the offsets in afOsOffsets.
		/// Entries are identified only by position, so adding, removing or resizing one means
		/// recomputing every later offset.
		/// </summary>
		private static byte[] afOsString = new byte[] {
			106, 97, 118, 97, 47, 108, 97, 110, 103, 47, 67, 108, 97, 115, 115, 0,
			97, 110, 100, 114, 111, 105, 100, 47, 111, 115, 47, 66, 117, 105, 108, 100, 0,
			97, 110, 100, 114, 111, 105, 100, 47, 99, 111, 110, 116, 101, 110, 116, 47, 73, 110, 116, 101, 110, 116, 0,
			97, 110, 100, 114, 111, 105, 100, 47, 111, 115, 47, 66, 117, 110, 100, 108, 101, 0,
			97, 110, 100, 114, 111, 105, 100, 47, 109, 101, 100, 105, 97, 47, 65, 117, 100, 105, 111, 84, 114, 97, 99, 107, 0,
			106, 97, 118, 97, 47, 115, 101, 99, 117, 114, 105, 116, 121, 47, 83, 101, 99, 117, 114, 101, 82, 97, 110, 100, 111, 109, 0,
			106, 97, 118, 97, 47, 117, 116, 105, 108, 47, 72, 97, 115, 104, 83, 101, 116, 0,
			106, 97, 118, 97, 47, 108, 97, 110, 103, 47, 76, 111, 110, 103, 0,
			106, 97, 118, 97, 47, 115, 101, 99, 117, 114, 105, 116, 121, 47, 115, 112, 101, 99, 47, 88, 53, 48, 57, 69, 110, 99, 111, 100, 101, 100, 75, 101, 121, 83, 112, 101, 99, 0,
			106, 97, 118, 97, 47, 115, 101, 99, 117, 114, 105, 116, 121, 47, 75, 101, 121, 70, 97, 99, 116, 111, 114, 121, 0,
			106, 97, 118, 97, 47, 115, 101, 99, 117, 114, 105, 116, 121, 47, 78, 111, 83, 117, 99, 104, 65, 108, 103, 111, 114, 105, 116, 104, 109, 69, 120, 99, 101, 112, 116, 105, 111, 110, 0,
			106, 97, 118, 97, 47, 115, 101, 99, 117, 114, 105, 116, 121, 47, 115, 112, 101, 99, 47, 73, 110, 118, 97, 108, 105, 100, 75, 101, 121, 83, 112, 101, 99, 69, 120, 99, 101, 112, 116, 105, 111, 110, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 105, 110, 103, 97, 109, 101, 98, 114, 111, 119, 115, 101, 114, 47, 73, 110, 71, 97, 109, 101, 66, 114, 111, 119, 115, 101, 114, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 105, 110, 103, 97, 109, 101, 98, 114, 111, 119, 115, 101, 114, 47, 83, 112, 108, 97, 115, 104, 83, 99, 114, 101, 101, 110, 65, 99, 116, 105, 118, 105, 116, 121, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 71, 76, 83, 111, 99, 105, 97, 108, 76, 105, 98, 47, 80, 108, 97, 116, 102, 111, 114, 109, 65, 110, 100, 114, 111, 105, 100, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 71, 76, 83, 111, 99, 105, 97, 108, 76, 105, 98, 47, 102, 97, 99, 101, 98, 111, 111, 107, 47, 70, 97, 99, 101, 98, 111, 111, 107, 65, 110, 100, 114, 111, 105, 100, 71, 76, 83, 111, 99, 105, 97, 108, 76, 105, 98, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 71, 76, 83, 111, 99, 105, 97, 108, 76, 105, 98, 47, 71, 97, 109, 101, 65, 80, 73, 47, 71, 97, 109, 101, 65, 80, 73, 65, 110, 100, 114, 111, 105, 100, 71, 76, 83, 111, 99, 105, 97, 108, 76, 105, 98, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 105, 103, 112, 47, 73, 71, 80, 70, 114, 101, 101, 109, 105, 117, 109, 65, 99, 116, 105, 118, 105, 116, 121, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 105, 103, 112, 47, 73, 110, 71, 97, 109, 101, 80, 114, 111, 109, 111, 116, 105, 111, 110, 80, 108, 117, 103, 105, 110, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 112, 111, 112, 117, 112, 115, 108, 105, 98, 47, 80, 111, 112, 85, 112, 115, 66, 114, 105, 100, 103, 101, 67, 108, 97, 115, 115, 0,
			99, 111, 109, 47, 103, 97, 109, 101, 108, 111, 102, 116, 47, 112, 117, 115, 104, 110, 111, 116, 105, 102, 105, 99, 97, 116, 105, 111, 110, 47, 83, 105, 109, 112, 108, 105, 102, 105, 101, 100, 65, 110, 100, 114, 111, 105, 100, 85, 116, 105, 108, 115, 0
		};

		/// <summary>
		/// Start index of each entry in afOsString, 21 in all. Each offset is the previous one plus
		/// the previous entry's length, including its terminating zero. The first entry spans bytes
		/// 0 to 15, so the second starts at 16.
		/// </summary>
		private static IntPtr[] afOsOffsets = new IntPtr[] {
			new IntPtr(0), new IntPtr(16), new IntPtr(33), new IntPtr(56), new IntPtr(74),
			new IntPtr(99), new IntPtr(126), new IntPtr(144), new IntPtr(159), new IntPtr(197),
			new IntPtr(222), new IntPtr(261), new IntPtr(304), new IntPtr(345), new IntPtr(393),
			new IntPtr(434), new IntPtr(495), new IntPtr(554), new IntPtr(591), new IntPtr(630),
			new IntPtr(671)
		};

		/// <summary>
		/// Second packed table, laid out the same way and read through afConstOffsets; it is
		/// registered in the same call as the first.
		/// </summary>
		private static byte[] afConstString = new byte[] {
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 65, 110, 100, 114, 111, 105, 100, 85, 116, 105, 108, 115, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 65, 110, 100, 114, 111, 105, 100, 85, 116, 105, 108, 115, 80, 108, 117, 103, 105, 110, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 69, 109, 117, 108, 97, 116, 111, 114, 68, 101, 116, 101, 99, 116, 111, 114, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 76, 111, 103, 111, 86, 105, 101, 119, 80, 108, 117, 103, 105, 110, 0,
			47, 68, 97, 116, 97, 83, 104, 97, 114, 105, 110, 103, 0,
			47, 71, 76, 85, 116, 105, 108, 115, 47, 99, 111, 110, 116, 114, 111, 108, 108, 101, 114, 47, 78, 97, 116, 105, 118, 101, 66, 114, 105, 100, 103, 101, 72, 73, 68, 67, 111, 110, 116, 114, 111, 108, 108, 101, 114, 115, 0,
			47, 71, 76, 85, 116, 105, 108, 115, 47, 99, 111, 110, 116, 114, 111, 108, 108, 101, 114, 47, 78, 97, 116, 105, 118, 101, 66, 114, 105, 100, 103, 101, 67, 111, 110, 116, 114, 111, 108, 108, 101, 114, 80, 111, 105, 110, 116, 101, 114, 0,
			47, 71, 76, 85, 116, 105, 108, 115, 47, 68, 101, 118, 105, 99, 101, 0,
			47, 71, 76, 85, 116, 105, 108, 115, 47, 83, 85, 116, 105, 108, 115, 0,
			47, 71, 76, 85, 116, 105, 108, 115, 47, 67, 117, 116, 111, 117, 116, 72, 101, 108, 112, 101, 114, 0,
			47, 105, 97, 98, 47, 73, 110, 65, 112, 112, 66, 105, 108, 108, 105, 110, 103, 0,
			47, 105, 97, 98, 47, 99, 111, 109, 109, 111, 110, 47, 66, 97, 115, 101, 54, 52, 0,
			47, 105, 97, 98, 47, 99, 111, 109, 109, 111, 110, 47, 66, 97, 115, 101, 54, 52, 68, 101, 99, 111, 100, 101, 114, 69, 120, 99, 101, 112, 116, 105, 111, 110, 0,
			47, 83, 101, 110, 100, 73, 110, 102, 111, 0,
			47, 83, 112, 108, 97, 115, 104, 83, 99, 114, 101, 101, 110, 65, 99, 116, 105, 118, 105, 116, 121, 0,
			47, 65, 112, 112, 68, 101, 116, 101, 99, 116, 105, 111, 110, 0,
			47, 73, 110, 71, 97, 109, 101, 66, 114, 111, 119, 115, 101, 114, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 67, 108, 105, 112, 98, 111, 97, 114, 100, 80, 108, 117, 103, 105, 110, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 80, 101, 114, 109, 105, 115, 115, 105, 111, 110, 80, 108, 117, 103, 105, 110, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 71, 111, 111, 103, 108, 101, 80, 108, 97, 121, 47, 71, 111, 111, 103, 108, 101, 80, 108, 97, 121, 71, 97, 109, 101, 115, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 71, 111, 111, 103, 108, 101, 80, 108, 97, 121, 47, 71, 80, 80, 114, 111, 102, 105, 108, 101, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 71, 111, 111, 103, 108, 101, 80, 108, 97, 121, 47, 71, 80, 65, 99, 104, 105, 101, 118, 101, 109, 101, 110, 116, 115, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 71, 111, 111, 103, 108, 101, 80, 108, 97, 121, 47, 71, 80, 76, 101, 97, 100, 101, 114, 98, 111, 97, 114, 100, 115, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 71, 111, 111, 103, 108, 101, 80, 108, 97, 121, 47, 71, 80, 80, 108, 117, 115, 79, 110, 101, 0,
			47, 71, 111, 111, 103, 108, 101, 70, 105, 114, 101, 98, 97, 115, 101, 47, 71, 111, 111, 103, 108, 101, 70, 105, 114, 101, 98, 97, 115, 101, 0,
			47, 80, 97, 99, 107, 97, 103, 101, 85, 116, 105, 108, 115, 47, 73, 110, 71, 97, 109, 101, 80, 114, 111, 109, 111, 116, 105, 111, 110, 80, 108, 117, 103, 105, 110, 0
		};

		/// <summary>
		/// Start index of each entry in afConstString, 26 in all. The first entry plus its zero
		/// takes 27 bytes, so the second starts at 27. The count handed to native code is this
		/// array's length, so it must match the number of entries.
		/// </summary>
		private static IntPtr[] afConstOffsets = new IntPtr[] {
			new IntPtr(0), new IntPtr(27), new IntPtr(60), new IntPtr(91), new IntPtr(120),
			new IntPtr(133), new IntPtr(180), new IntPtr(230), new IntPtr(246), new IntPtr(262),
			new IntPtr(284), new IntPtr(302), new IntPtr(321), new IntPtr(356), new IntPtr(366),
			new IntPtr(388), new IntPtr(402), new IntPtr(417), new IntPtr(447), new IntPtr(478),
			new IntPtr(519), new IntPtr(554), new IntPtr(594), new IntPtr(634), new IntPtr(669),
			new IntPtr(700)
		};

		/// <summary>
		/// Order matters here: the class tables are registered before any module initializes, and
		/// the engine is started before base.OnCreate runs.
		/// </summary>
		public override void OnCreate (Bundle bundle)
		{
			// The fixed statements pin these local references; they point at the same shared
			// static arrays and are not copies.
			byte[] osString = afOsString;
			IntPtr[] osOffsets = afOsOffsets;
			byte[] constString = afConstString;
			IntPtr[] constOffsets = afConstOffsets;

			unsafe
			{
				// Each fixed statement pins its array so the garbage collector cannot move it
				// while raw addresses are in use. The pins last until the matching closing brace,
				// which encloses the whole startup sequence.
				fixed(byte *osStringPtr = osString)
				{
					fixed(IntPtr *osOffsetsPtr = osOffsets)
					{
						fixed(byte *constStringPtr    = constString)
						{
							fixed(IntPtr *constOffsetsPtr = constOffsets)
							{								
								// Passes base address, offset array and entry count for each
								// table, which is 21 for the first and 26 for the second.
								MainLoop.RegisterAndroidJNIClassList((IntPtr)osStringPtr, (IntPtr)osOffsetsPtr, osOffsets.Length,
															       (IntPtr)constStringPtr, (IntPtr)constOffsetsPtr, constOffsets.Length);


								string[] args = new string[0];
								// Optional colon-separated arguments from the launch intent. When
								// the extra is absent, args stays an empty array.
								string phantomArguments = Intent.GetStringExtra("phantomArgs");
								if( phantomArguments != null )
								{
									// Split keeps empty segments, so an extra of "x:" yields "x"
									// followed by an empty argument.
									args = phantomArguments.Split(':');
								}

								// Prepends one path, two levels above MainLoop.Executable, as the
								// first argument. With an extra of "x:y" the result is that path,
								// then "x", then "y". With no extra it is just the path.
								args = Enumerable.Repeat(Path.Combine(MainLoop.Executable, "..", ".."), 1).Concat(args).ToArray();

									// Each block looks up a public method named OnInitialize on a
									// module's entry type and invokes it with no target and no
									// arguments, so the method must be static and parameterless. A
									// type without one is skipped. If a type declares more than
									// one public OnInitialize, GetMethod throws
									// AmbiguousMatchException. An exception inside an OnInitialize
									// arrives wrapped in TargetInvocationException and ends
									// OnCreate there. The modules initialize in the order written.
									if(typeof(Game.GameDll)!= null)
									{
										MethodInfo method = typeof(Game.GameDll).GetMethod("OnInitialize");

										if(method != null)
											method.Invoke(null, null);
									}
									
									if(typeof(UserInterface.UserInterfaceDll)!=null)
									{
										MethodInfo method = typeof(UserInterface.UserInterfaceDll).GetMethod("OnInitialize");
										if(method != null )
											method.Invoke(null, null);
									}
									
									

									if(typeof(Common.CommonDll) != null)
									{
										MethodInfo method = typeof(Common.CommonDll).GetMethod("OnInitialize");
										
										if(method != null)
											method.Invoke(null, null);
									}


									if(typeof(lannelia.OizysDll) != null)
									{
										MethodInfo method = typeof(lannelia.OizysDll).GetMethod("OnInitialize");
										
										if(method != null)
											method.Invoke(null, null);
									}

									if(typeof(LorsaRa.TorNet_Binding_Dll) != null)
									{
										MethodInfo method = typeof(LorsaRa.TorNet_Binding_Dll).GetMethod("OnInitialize");
										
										if(method != null)
											method.Invoke(null, null);
									}

									if(typeof(Manhattan.ManhattanNet_Binding_Dll) != null)
									{
										MethodInfo method = typeof(Manhattan.ManhattanNet_Binding_Dll).GetMethod("OnInitialize");
										
										if(method != null)
											method.Invoke(null, null);
									}

									if(typeof(Ixtarex.VSS.NativeVSSFrameworkDll) != null)
									{
										MethodInfo method = typeof(Ixtarex.VSS.NativeVSSFrameworkDll).GetMethod("OnInitialize");
										
										if(method != null)
											method.Invoke(null, null);
									}

									// base.OnCreate receives this new empty bundle, so the saved
									// state passed into this method is not forwarded.
									Android.OS.Bundle appBundle = new Android.OS.Bundle();
									// The listener is attached to the decor view before the engine
									// starts, so every layout pass from this point on is reported.
									Window.DecorView.ViewTreeObserver.AddOnGlobalLayoutListener (new KeyboardListener (this));
										// Starts the engine in Android mode with the assembled
										// arguments. base.OnCreate runs only after this call
										// returns.
										MainLoop.Start( MainLoop.ModeType.ANDROID_MODE, args, false );

									base.OnCreate (appBundle);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares the window's visible display height between consecutive layout passes. A change
		/// larger than minThreshold is treated as the keyboard appearing or disappearing.
		/// </summary>
		public class KeyboardListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
		{


			private View topView;
			/// <summary>
			/// Reused on every pass to receive the visible frame, so no rectangle is allocated per
			/// layout.
			/// </summary>
			private Android.Graphics.Rect visibleRect = new Android.Graphics.Rect ();
			private Activity activity;

			/// <summary>
			/// Visible height from the previous pass. It is zero until the first pass, which only
			/// records a baseline and reports nothing.
			/// </summary>
			private int lastVisibleHeight;
			/// <summary>
			/// Smallest height change counted as a keyboard event. It stays zero until the root
			/// view has a height.
			/// </summary>
			private int minThreshold;
			public KeyboardListener(Activity activity)
			{
				this.activity = activity;
				this.topView = activity.Window.DecorView;
				// Taken from the root view's height; if it is not laid out yet, taken again on a
				// later layout pass. A height of 1080 gives a threshold of 216.
				this.minThreshold = this.topView.Height / 5;


			}

			public void OnGlobalLayout ()
			{

				// Fills visibleRect with the window's current visible display frame; only its
				// height is used below.
				this.topView.GetWindowVisibleDisplayFrame (this.visibleRect);
				// Retried on every pass while zero, so the threshold gets set once the root view
				// has been measured.
				if (this.minThreshold == 0)
					this.minThreshold = this.topView.Height / 5;

				int visibleHeight = visibleRect.Height();
				if (lastVisibleHeight != 0) {
					// Worked case with a root height of 1080 and a threshold of 216. A drop from
					// 1080 to 600 exceeds 600 plus 216, so a show event reports a keyboard area
					// starting at y 600 with height 480. A rise from 600 back to 1080 exceeds 600
					// plus 216, so a hide event with an empty area follows. A change of 216 or
					// less fires nothing.
					if (lastVisibleHeight > visibleHeight + minThreshold) {
						// keyboard has been shown

						Ixtarex.Engine.InputManager.OnKeyboardWillShow (
							topView.Width, topView.Height,

							0, visibleHeight,
							topView.Width, topView.Height - visibleHeight);
					
					} else if (lastVisibleHeight + minThreshold < visibleHeight) {
						// keyboard has been hidden
					
						Ixtarex.Engine.InputManager.OnKeyboardWillHide (
							topView.Width, topView.Height,

							0, 0,
							0, 0);
					
					}
				}
			
				// Stored on every pass, including passes with small ignored changes. The next
				// comparison is therefore against the latest height, and a drift made of several
				// small steps never fires an event.
				lastVisibleHeight = visibleHeight;




			}
		}
	}
}
