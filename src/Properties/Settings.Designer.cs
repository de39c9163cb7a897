using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Configuration;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ProjectNameSpace.Properties
{
	[CompilerGenerated, GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.3.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default
		{
			get
			{
				return Settings.defaultInstance;
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("255")]
		public byte UnknownDispMode
		{
			get
			{
				return (byte)this["UnknownDispMode"];
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("False")]
		public bool GenerateIndicModes
		{
			get
			{
				return (bool)this["GenerateIndicModes"];
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("4")]
		public byte TimeDuration
		{
			get
			{
				return (byte)this["TimeDuration"];
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public byte DateDuration
		{
			get
			{
				return (byte)this["DateDuration"];
			}
		}

		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
	}
}
