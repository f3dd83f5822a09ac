namespace DaemonService.Properties
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((global::DaemonService.Properties.Resources.resourceMan == null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DaemonService.Properties.Resources", typeof(Resources).Assembly);
					global::DaemonService.Properties.Resources.resourceMan = temp;
				}
				return global::DaemonService.Properties.Resources.resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return global::DaemonService.Properties.Resources.resourceCulture;
			}
			set
			{
				global::DaemonService.Properties.Resources.resourceCulture = value;
			}
		}
	}
}
