namespace Config.Properties
{
    using System.Resources;
    using System.Reflection;
    using System.Globalization;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Diagnostics;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
        
        internal Resources() { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Config.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static System.Drawing.Bitmap BRATALIN_LOGO_227x30
        {
            get
            {
                object obj = ResourceManager.GetObject("BRATALIN_LOGO_227x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap I1
        {
            get
            {
                object obj = ResourceManager.GetObject("I1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap I11
        {
            get
            {
                object obj = ResourceManager.GetObject("I11", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Moonoff_200x36
        {
            get
            {
                object obj = ResourceManager.GetObject("Moonoff_200x36", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BRIVOVIK_LOGO_227x30
        {
            get
            {
                object obj = ResourceManager.GetObject("BRIVOVIK_LOGO_227x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SYROVIO_142x34
        {
            get
            {
                object obj = ResourceManager.GetObject("SYROVIO_142x34", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Q1
        {
            get
            {
                object obj = ResourceManager.GetObject("Q1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Q2
        {
            get
            {
                object obj = ResourceManager.GetObject("Q2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EVDARIA_102x36
        {
            get
            {
                object obj = ResourceManager.GetObject("EVDARIA_102x36", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TELRAVIK_227x30
        {
            get
            {
                object obj = ResourceManager.GetObject("TELRAVIK_227x30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap VSNAME_207x36
        {
            get
            {
                object obj = ResourceManager.GetObject("VSNAME_207x36", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ALVIRIA_LOGO_100x35
        {
            get
            {
                object obj = ResourceManager.GetObject("ALVIRIA_LOGO_100x35", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
