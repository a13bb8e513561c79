namespace Zaldedor.Tools.LBC.Common.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
	internal class Resource1
	{
		internal Resource1()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Zaldedor.Tools.LBC.Common.Properties.Resource1.resourceMan, null))
				{
					global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("Zaldedor.Tools.LBC.Common.Properties.Resource1", typeof(Zaldedor.Tools.LBC.Common.Properties.Resource1).Assembly);
					Zaldedor.Tools.LBC.Common.Properties.Resource1.resourceMan = resourceManager;
				}
				return Zaldedor.Tools.LBC.Common.Properties.Resource1.resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return Zaldedor.Tools.LBC.Common.Properties.Resource1.resourceCulture;
			}
			set
			{
				Zaldedor.Tools.LBC.Common.Properties.Resource1.resourceCulture = value;
			}
		}

		internal static global::System.Drawing.Bitmap ImageNotAvailable
		{
			get
			{
				return (global::System.Drawing.Bitmap)Zaldedor.Tools.LBC.Common.Properties.Resource1.ResourceManager.GetObject("ImageNotAvailable", Zaldedor.Tools.LBC.Common.Properties.Resource1.resourceCulture);
			}
		}

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;
	}
}
