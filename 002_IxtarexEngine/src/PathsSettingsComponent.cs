using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
using System.ComponentModel;

namespace Ixtarex.Engine
{
	#region Component
	 /// <summary>
	 /// 
	 ///  PathsSettingsComponent
	 /// 
	 /// Sérialisation JSON :
	 ///
	 ///	<para>Chemins importants de l'application 
	 /// ...</para> 
	 /// </summary>
	// __COMPONENT_PROXY_ENTER__
	[Ixtarex.Engine.Component("Settings/PathsSettingsComponent", true)]

	[KeepInHeadlessMode(true)]
	public class PathsSettingsComponent : AbstractSettingsComponent, IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
	{
		#region INativeReference

		/// <summary>
		/// Explicit implementation so the raw handle is reachable only through INativeReference; it
		/// never hands out a zero handle but throws instead.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore()]
		IntPtr INativeReference.Self
		{
			get 
			{
				// Zero means the handle was never set or CloseHandle already released it, so any
				// native call after Dispose fails here instead of in native code.
				if (self == IntPtr.Zero)
				{
					throw new ObjectDisposedException(String.Format("Object {0} is disposed.", 
						GetType().Name));
				}

				return self;
			}
		}

		/// <summary>
		/// Raised only from an explicit Dispose, never from the finalizer path, so handlers may
		/// still touch managed objects.
		/// </summary>
		protected event Action Disposing;
		
		#endregion
		
		#region Ctor/Dtor/Dispose

		[Ixtarex.Templates.TemplateIgnore()]
		private IntPtr self;

		/// <summary>
		/// When false the native side owns the object: CloseHandle leaves the handle alone and the
		/// destructor is never called from here.
		/// </summary>
		private bool autoDestroy = true;
		
		private bool disposed = false;
		
		/// <summary>
		/// Must run before the handle is used. Passing autoDestroy false also suppresses the
		/// finalizer, because there is nothing for it to release.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
			if (!autoDestroy)
			{
				GC.SuppressFinalize(this);
			}
		}

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void PathsSettingsComponent_Destruct(IntPtr self);

		/// <summary>
		/// Both conditions are needed. A zero handle would be passed to native code twice, and a
		/// non-owned handle must not be destroyed here.
		/// </summary>
		private void CloseHandle()
		{
			if (self != IntPtr.Zero && autoDestroy)
			{
				PathsSettingsComponent_Destruct(self);
				// Zeroing the handle makes a second call a no-op and makes INativeReference.Self
				// throw from now on.
				self = IntPtr.Zero;
			}
		}
		
		/// <summary>
		/// Finalization is suppressed only after cleanup, so the finalizer warning shows only for
		/// objects that were never disposed.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}
		
		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}
		
		/// <summary>
		/// The disposed flag makes repeated calls harmless. Disposing is true only when called from
		/// Dispose.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Copied to a local first so a handler removed on another thread between the
					// null check and the call does not cause a null dereference.
					var d = Disposing;
					if (d != null)
					{
						d();
					}
				}
				
				CloseHandle();
				
				disposed = true;
			}
		}
		
		/// <summary>
		/// The finalizer only logs. It never calls Dispose2, so a handle that is not disposed is
		/// not released here.
		/// </summary>
		~PathsSettingsComponent()
		{
			Console.WriteLine("WARNING: Object of type PathsSettingsComponent was not disposed");
		}

		#endregion
		
		/// <summary><para>Le fichier glue du projet 
		/// </para></summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr PathsSettingsComponent_GetGlueFilePath_private();
		/// <summary>
		/// Reads a string returned by the native side as ANSI. A null pointer gives a null string.
		/// </summary>
		protected static string GetGlueFilePath_private()
		{
			return Marshal.PtrToStringAnsi(PathsSettingsComponent_GetGlueFilePath_private());
		}
		/// <summary><para>Le fichier de configuration de l'utilitaire glfmake 
		/// </para></summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr PathsSettingsComponent_GetGlfMakeConfigFilePath_private();
		protected static string GetGlfMakeConfigFilePath_private()
		{
			return Marshal.PtrToStringAnsi(PathsSettingsComponent_GetGlfMakeConfigFilePath_private());
		}
		/// <summary><para>Le fichier de configuration de l'utilitaire glitch 
		/// </para></summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr PathsSettingsComponent_GetGlitchConfigFilePath_private();
		protected static string GetGlitchConfigFilePath_private()
		{
			return Marshal.PtrToStringAnsi(PathsSettingsComponent_GetGlitchConfigFilePath_private());
		}
		/// <summary><para>Le fichier engine.config du jeu 
		/// </para></summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr PathsSettingsComponent_GetEngineConfigFilePath_private();
		protected static string GetEngineConfigFilePath_private()
		{
			return Marshal.PtrToStringAnsi(PathsSettingsComponent_GetEngineConfigFilePath_private());
		}
		/// <summary><para>Le fichier des Asset Catalogs au runtime sur iOS
		/// </para></summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr PathsSettingsComponent_GetiOSAssetCatalogFilePath_private();
		protected static string GetiOSAssetCatalogFilePath_private()
		{
			return Marshal.PtrToStringAnsi(PathsSettingsComponent_GetiOSAssetCatalogFilePath_private());
		}

		/// <summary>
		/// Le fichier glue du projet 
		/// Type: string
		/// </summary>
		[Category("Settings files")]
		[Browsable(true)]
		[Ixtarex.Templates.TemplateIgnore()]
		public static string GlueFilePath
		{
			// Not cached: every read calls into the native library again.
			get { return GetGlueFilePath_private(); }
			
		}
		/// <summary>
		/// Le fichier de configuration de l'utilitaire glfmake 
		/// Type: string
		/// </summary>
		[Category("Settings files")]
		[Browsable(true)]
		[Ixtarex.Templates.TemplateIgnore()]
		public static string GlfMakeConfigFilePath
		{
			get { return GetGlfMakeConfigFilePath_private(); }
			
		}
		/// <summary>
		/// Le fichier de configuration de l'utilitaire glitch 
		/// Type: string
		/// </summary>
		[Category("Settings files")]
		[Browsable(true)]
		[Ixtarex.Templates.TemplateIgnore()]
		public static string GlitchConfigFilePath
		{
			get { return GetGlitchConfigFilePath_private(); }
			
		}
		/// <summary>
		/// Le fichier engine.config du jeu 
		/// Type: string
		/// </summary>
		[Category("Settings files")]
		[Browsable(true)]
		[Ixtarex.Templates.TemplateIgnore()]
		public static string EngineConfigFilePath
		{
			get { return GetEngineConfigFilePath_private(); }
			
		}
		/// <summary>
		/// Le fichier des Asset Catalogs au runtime sur iOS
		/// Type: string
		/// </summary>
		[Category("Settings files")]
		[Browsable(true)]
		[Ixtarex.Templates.TemplateIgnore()]
		public static string iOSAssetCatalogConfigFilePath
		{
			get { return GetiOSAssetCatalogFilePath_private(); }
			
		}
		/// <summary>
		/// Le dossier où sont stockés les fichiers *.card 
		/// Type: string
		/// </summary>
		[Category("Settings files")]
		[Browsable(true)]
		[Ixtarex.Templates.TemplateIgnore()]
		public static string IosBundleDataPath
		{
			// Fixed relative path, not read from native code, unlike the other static paths.
			get { return "../BundleData/ios"; }
			
		}
		/// <summary>
		/// Liste des Asset Catalogs à chercher sur iOS 
		/// Type: List&lt;string&gt;
		/// </summary>
		[Category("iOS AssetCatalogs")]
		[Description("The list of Asset Catalogs to try to load and mount on iOS")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.IosAssetCatalogsPath, "AssetCatalogs.path")]
		public List<string> iOSAssetCatalogs { get; set; }
		/// <summary>
		/// Chemin d'accès à glitch 
		/// Type: string
		/// </summary>
		[Category("Glitch")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlitchConfig, "glitch.project.root.path")]
		public string GlitchProjectRootPath { get; set; }
		/// <summary>
		/// Chemin d'accès aux effets Glitch 
		/// Type: string
		/// </summary>
		[Category("Glitch")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlitchConfig, "glitch.effect.library.path")]
		public string GlitchEffectLibDirPath { get; set; }
		/// <summary>
		/// Chemin d'accès aux shaders Glitch 
		/// Type: string
		/// </summary>
		[Category("Glitch")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlitchConfig, "glitch.shader.library.path")]
		public string GlitchShaderLibDirPath { get; set; }
		/// <summary>
		/// Chemin d'accès aux packs pour GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Pack")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "glf_make.packDir")]
		public string GlfMakePackDirPath { get; set; }
		/// <summary>
		/// Chemin vers le dossier de sortie de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Output")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "glf_make.packDir")]
		public string GlfMakeOutputDirPath { get; set; }
		/// <summary>
		/// Chemin vers le dossier de sortie iOS de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Output")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "xtra.context.ios", "glf_make.packDir")]
		public string GlfMakeOutputDirPath_ios { get; set; }
		/// <summary>
		/// Chemin vers le dossier de sortie Linux de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Output")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "xtra.context.linux", "glf_make.packDir")]
		public string GlfMakeOutputDirPath_linux { get; set; }
		/// <summary>
		/// Chemin vers le dossier de sortie Android de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Output")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "xtra.context.android", "glf_make.packDir")]
		public string GlfMakeOutputDirPath_android { get; set; }
		/// <summary>
		/// Chemin vers le dossier de sortie Windows de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Output")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "xtra.context.win", "glf_make.packDir")]
		public string GlfMakeOutputDirPath_win { get; set; }
		/// <summary>
		/// Chemin vers le dossier de sortie Windows Phone 8 de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Output")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "xtra.context.wp8", "glf_make.packDir")]
		public string GlfMakeOutputDirPath_wp8 { get; set; }
		/// <summary>
		/// Chemin vers le dossier de cache local de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Cache")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "glf_make.localCache")]
		public string GlfMakeLocalCacheDirPath { get; set; }
		/// <summary>
		/// Chemin vers le dossier de cache réseau de GlfMake 
		/// Type: string
		/// </summary>
		[Category("GlfMake-Cache")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "glf_make.remoteCache")]
		public string GlfMakeRemoteCacheDirPath { get; set; }
		/// <summary>
		/// Chemin vers les fichiers supplémentaires pour le xtra de GlfMake 
		/// Type: List&lt;string&gt;
		/// </summary>
		[Category("GlfMake-Xtra")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.GlfMakeConfig, "xtra.import")]
		public List<string> GlfMakeXtraImportFilesPaths { get; set; }
		/// <summary>
		/// Chemin vers l'enumsJsonFile à utiliser en cas de génération trad glu avec le flag onlyStrings actif 
		/// Type: string
		/// </summary>
		[Category("Glot")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "glot", "enumsJsonFile")]
		public string GlotEnumsJsonFile { get; set; }
		/// <summary>
		/// Chemin vers l'eventsJsonFile à utiliser en cas de génération trad glu avec le flag onlyStrings actif 
		/// Type: string
		/// </summary>
		[Category("Glot")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "glot", "eventsJsonFile")]
		public string GlotEventsJsonFile { get; set; }
		/// <summary>
		/// Chemin vers le fichier du fake billing IAP 
		/// Type: string
		/// </summary>
		[Category("IAP")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "iap", "fakeBillingFilename")]
		public string IapFakeBillingFilename { get; set; }
		/// <summary>
		/// Chemin vers le fichier par défaut de la couche CRM 
		/// Type: string
		/// </summary>
		[Category("CRM")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "crm", "defaultFilename")]
		public string CrmDefaultFilename { get; set; }
		/// <summary>
		/// Chemin vers le dossier contenant la configuration sociale 
		/// Type: string
		/// </summary>
		[Category("Social")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "social", "configFolder")]
		public string SocialConfigFolder { get; set; }
		/// <summary>
		/// Chemin vers le fichier par défaut des fontes 
		/// Type: string
		/// </summary>
		[Category("Fonts")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "font", "defaultFilename")]
		public string FontDefaultFilename { get; set; }
		/// <summary>
		/// Chemin vers le fichier de configuration des fontes 
		/// Type: string
		/// </summary>
		[Category("Fonts")]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "font", "dataFolder")]
		public string FontDataFolder { get; set; }
		/// <summary>
		/// Chemins vers les fichiers contenant la définition des fontes 
		/// Type: Dictionary&lt;string, string&gt;
		/// </summary>
		[Category("Fonts")]
		[Browsable(false)]
		[ExportSettingsAttribute(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "font", "filenames")]
		public Dictionary<string, string> FontFilenames { get; set; }
		#region __SYSTEM_CODE_ONLY__
		#region Fast Access Integer Map 

		/// <summary>
		/// Filled lazily with double-checked locking. Values are the local tokens 1 to 27, and the
		/// initial capacity 27 matches that count.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = null;
		/// <summary>
		/// Looks up a member key in this class first. Keys not found here are passed to the base
		/// class with level plus one, so the level counts how many classes up the member lives.
		/// </summary>
		protected static int bcf( Ixtarex.Aspects.FastTokenKey fastTokenKey, int level )
		{
			if( __FastAccessMap == null )
			{
				lock(typeof(PathsSettingsComponent))
				{
				if( __FastAccessMap == null )
				{
					__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(27)
					{
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "self"), 1},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "Disposing"), 2},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "autoDestroy"), 3},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "disposed"), 4},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "iOSAssetCatalogs"), 5},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlitchProjectRootPath"), 6},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlitchEffectLibDirPath"), 7},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlitchShaderLibDirPath"), 8},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakePackDirPath"), 9},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeOutputDirPath"), 10},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeOutputDirPath_ios"), 11},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeOutputDirPath_linux"), 12},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeOutputDirPath_android"), 13},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeOutputDirPath_win"), 14},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeOutputDirPath_wp8"), 15},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeLocalCacheDirPath"), 16},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeRemoteCacheDirPath"), 17},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlfMakeXtraImportFilesPaths"), 18},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlotEnumsJsonFile"), 19},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "GlotEventsJsonFile"), 20},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "IapFakeBillingFilename"), 21},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "CrmDefaultFilename"), 22},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "SocialConfigFolder"), 23},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "FontDefaultFilename"), 24},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "FontDataFolder"), 25},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "FontFilenames"), 26},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PathsSettingsComponent", "Ixtarex.Engine.INativeReference.Self"), 27},
					};
				}
				}
			}

			int result;

			if( !__FastAccessMap.TryGetValue( fastTokenKey, out result ) )
			{
				// Walking up one class adds 1 to the level.
				return AbstractSettingsComponent.bbl( fastTokenKey, level + 1 );
			}

			// The level goes in the bits from 24 upward and the local token in the low bits. For
			// example, token 6 found one class up gives 6 | (1 << 24) = 16777222.
			result = result | ( level << 24 );

			return result;
		}

		/// <summary>
		/// Level 0 means the token belongs to this class. Any other level is forwarded to the base
		/// with one level removed.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
			if( level != 0 )
			{
				base.__n93c51a8a61f0a7dde6eca4fe( token, level - 1, value );
				return;
			}

			switch( token )
			{
				// Token 27 is the read-only Self property, so a write to it is silently ignored.
				case 27:
					break;
				case 1:
					// The cast throws InvalidCastException if value is not of the member's exact
					// type. Null values fail for IntPtr and Boolean.
					this.self = (System.IntPtr)value;
					break;
				case 2:
					this.Disposing = (System.Action)value;
					break;
				case 3:
					this.autoDestroy = (System.Boolean)value;
					break;
				case 4:
					this.disposed = (System.Boolean)value;
					break;
				case 5:
					this.iOSAssetCatalogs = (System.Collections.Generic.List<System.String>)value;
					break;
				case 6:
					this.GlitchProjectRootPath = (System.String)value;
					break;
				case 7:
					this.GlitchEffectLibDirPath = (System.String)value;
					break;
				case 8:
					this.GlitchShaderLibDirPath = (System.String)value;
					break;
				case 9:
					this.GlfMakePackDirPath = (System.String)value;
					break;
				case 10:
					this.GlfMakeOutputDirPath = (System.String)value;
					break;
				case 11:
					this.GlfMakeOutputDirPath_ios = (System.String)value;
					break;
				case 12:
					this.GlfMakeOutputDirPath_linux = (System.String)value;
					break;
				case 13:
					this.GlfMakeOutputDirPath_android = (System.String)value;
					break;
				case 14:
					this.GlfMakeOutputDirPath_win = (System.String)value;
					break;
				case 15:
					this.GlfMakeOutputDirPath_wp8 = (System.String)value;
					break;
				case 16:
					this.GlfMakeLocalCacheDirPath = (System.String)value;
					break;
				case 17:
					this.GlfMakeRemoteCacheDirPath = (System.String)value;
					break;
				case 18:
					this.GlfMakeXtraImportFilesPaths = (System.Collections.Generic.List<System.String>)value;
					break;
				case 19:
					this.GlotEnumsJsonFile = (System.String)value;
					break;
				case 20:
					this.GlotEventsJsonFile = (System.String)value;
					break;
				case 21:
					this.IapFakeBillingFilename = (System.String)value;
					break;
				case 22:
					this.CrmDefaultFilename = (System.String)value;
					break;
				case 23:
					this.SocialConfigFolder = (System.String)value;
					break;
				case 24:
					this.FontDefaultFilename = (System.String)value;
					break;
				case 25:
					this.FontDataFolder = (System.String)value;
					break;
				case 26:
					this.FontFilenames = (System.Collections.Generic.Dictionary<System.String, System.String>)value;
					break;
				default:
					// An unknown token at level 0 throws rather than being ignored.
					throw new Ixtarex.Aspects.FastAccessException( token);
			}
		}

		#endregion
		#endregion
	} // end of PathsSettingsComponent class
	// __COMPONENT_PROXY_EXIT__
	#endregion

} // namespace Ixtarex.Engine
