namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Properties
{
	[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("Jalvirio.Fdm.Plugin.ReadDataOnline.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static global::System.Drawing.Bitmap data_connection
		{
			get
			{
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("data_connection", resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap Folder
		{
			get
			{
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Folder", resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap MemoryCard
		{
			get
			{
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MemoryCard", resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap newdevice
		{
			get
			{
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("newdevice", resourceCulture);
			}
		}

		internal Resources()
		{
		}
	}
}
