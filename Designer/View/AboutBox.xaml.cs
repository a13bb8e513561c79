using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Diagnostics;
using Zaldedor.Tools.WPF.MVVM.Services;
using System.Xml;
using System.IO;
using System.Reflection;
using Designer.Properties;

namespace Designer.View
{
    /// <summary>
    /// About dialog with flexible content through string Attributes and Resources
    /// </summary>
    public partial class AboutBox : Window, IModalWindow
    {
        private const string propertyNameTitle = "Title";
        private const string propertyNameDescription = "Description";
        private const string propertyNameProduct = "Product";
        private const string propertyNameCopyright = "Copyright";
        private const string propertyNameCompany = "Company";

        /// <summary>
        /// XPath paths into the aboutProvider XML resource, used when an assembly attribute is
        /// missing or empty.
        /// </summary>
        private const string xPathRoot = "ApplicationInfo/";
        private const string xPathTitle = xPathRoot + propertyNameTitle;
        private const string xPathVersion = xPathRoot + "Version";
        private const string xPathDescription = xPathRoot + propertyNameDescription;
        private const string xPathProduct = xPathRoot + propertyNameProduct;
        private const string xPathCopyright = xPathRoot + propertyNameCopyright;
        private const string xPathCompany = xPathRoot + propertyNameCompany;
        private const string xPathLink = xPathRoot + "Link";
        private const string xPathLinkUri = xPathLink + "/@Uri";

        private XmlDocument xmlDoc = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AboutBox()
        {
            InitializeComponent();
        }

        #region routed event handlers
        /// <summary>
        /// Hyperlink click event handler: Launch main product URI.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A RequestNavigateEventArgs containing the details of the request for navigation.</param>
        private void hyperlink_RequestNavigate(object sender,
                                               System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Only a non-empty URI is started. Otherwise Handled stays false and the event keeps
            // routing. Process.Start hands the address to the shell's default handler.
            if ((null != e.Uri) &&
                (!string.IsNullOrEmpty(e.Uri.OriginalString)))
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
        }
        #endregion
        
        /// <summary>
        /// Gets the title of the product.
        /// </summary>
        /// <value>The product title.</value>
        public string ProductTitle
        {
            get
            {
                string strTitle = CalculatePropertyValue<AssemblyTitleAttribute>(propertyNameTitle, xPathTitle);
                if (string.IsNullOrEmpty(strTitle))
                {
                    strTitle = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
                }
                // The branding name is taken from DisplayText, so it follows the current UI
                // culture.
                if(App.isZaldedor)
                {
                    strTitle = DisplayText.ZaldedorDesigner;
                }
                else
                {
                    strTitle = DisplayText.HoneywellDesigner;
                }
                return strTitle;
            }

        }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        /// <value>The product version.</value>
        public string Version
        {
            get
            {
                string strVersion = string.Empty;
                // The assembly version is preferred, and the XML Version node is read only when it
                // is null.
                Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
                if (assemblyVersion != null)
                {
                    // Both branches prefix a space so the value can follow a label directly.
                    strVersion = " " + assemblyVersion.ToString();
                }
                else
                {
                    strVersion = " " + GetLogicalResourceString(xPathVersion);
                }
                return strVersion;
            }
        }

        /// <summary>
        /// Gets the product description.
        /// </summary>
        /// <value>The product description.</value>
        public string Description
        {
            get
            {
                return CalculatePropertyValue<AssemblyDescriptionAttribute>(propertyNameDescription, xPathDescription);
            }
        }

        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <value>The product.</value>
        public string Product
        {
            get
            {
                return CalculatePropertyValue<AssemblyProductAttribute>(propertyNameProduct, xPathProduct);
            }
        }

        /// <summary>
        /// Gets the product copyright.
        /// </summary>
        /// <value>The product copyright.</value>
        public string Copyright
        {
            get
            {
                return CalculatePropertyValue<AssemblyCopyrightAttribute>(propertyNameCopyright, xPathCopyright);
            }
        }

        /// <summary>
        /// Gets the product company.
        /// </summary>
        /// <value>The product company.</value>
        public string Company
        {
            get
            {
                return CalculatePropertyValue<AssemblyCompanyAttribute>(propertyNameCompany, xPathCompany);
            }
        }

        /// <summary>
        /// Gets the product link text.
        /// </summary>
        /// <value>The product link text.</value>
        public string LinkText
        {
            get
            {
                // Element text of the Link node. LinkUri reads its Uri attribute instead.
                return GetLogicalResourceString(xPathLink);
            }
        }

        /// <summary>
        /// Gets the product link URI.
        /// </summary>
        /// <value>The product link URI.</value>
        public string LinkUri
        {
            get
            {
                return GetLogicalResourceString(xPathLinkUri);
            }
        }

        /// <summary>
        /// Gets the associated xml document.
        /// </summary>
        /// <value>Returns the XmlDocument created from the associated XmlDataProvider in Window resources.</value>
        protected virtual XmlDocument ResourceXmlDocument
        {
            get
            {
                // Only a found document is cached. While the resource or its Document is null, the
                // lookup repeats on every access.
                if (xmlDoc == null)
                {
                    // TryFindResource searches up the resource tree and returns null rather than
                    // throwing when the key is absent.
                    XmlDataProvider xmlDataProvider = TryFindResource("aboutProvider") as XmlDataProvider;
                    if (xmlDataProvider != null)
                    {
                        xmlDoc = xmlDataProvider.Document;
                    }
                }

                return xmlDoc;
            }
        }

        /// <summary>
        /// Function to calculate a property value.
        /// </summary>
        /// <param name="propertyName">The property name to test.</param>
        /// <param name="xpathQuery">The Xml resource query to execute if the Attribute does not exist.</param>
        /// <returns>The Attribute value, or the fallback value</returns>
        private string CalculatePropertyValue<T>(string propertyName,
                                                 string xpathQuery)
        {
            // The first attribute of type T is read, and its property is looked up by name through
            // reflection, so a wrong name just yields no value. The XML fallback runs only when
            // the result is still empty.
            string strReturn = string.Empty;
            // Try and get an Attribute of the specified type T
            object[] customAttributes =
                Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);
            if (customAttributes.Length > 0)
            {
                // Try to get the property
                T attribute = (T)customAttributes[0];
                // Allow for incorrect property names
                PropertyInfo propertyInfo =
                    attribute.GetType().GetProperty(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public);
                if (null != propertyInfo)
                {
                    // If there is a property, try and get the value
                    strReturn = propertyInfo.GetValue(customAttributes[0], null) as string;
                }
            }

            // If the attribute based retrieval fails, try the resource dictionary
            if (strReturn == string.Empty)
            {
                strReturn = GetLogicalResourceString(xpathQuery);
            }

            return strReturn;
        }

        /// <summary>
        /// Function to extract a string value from the xml resource.
        /// </summary>
        /// <param name="xpathQuery"></param>
        /// <returns>The string value of the resource.</returns>
        protected virtual string GetLogicalResourceString(string xpathQuery)
        {
            // Returns an empty string when the document or the node is missing.
            string resourceString = string.Empty;
            XmlDocument ourDoc = ResourceXmlDocument;
            if (null != ourDoc)
            {
                XmlNode valueNode = ourDoc.SelectSingleNode(xpathQuery);

                if (null != valueNode)
                {
                    // Attribute paths such as Link/@Uri need Value. For elements, InnerText joins
                    // the text of all descendants.
                    if (valueNode is XmlAttribute)
                    {
                        resourceString = valueNode.Value;
                    }
                    else
                    {
                        resourceString = valueNode.InnerText;
                    }
                }
            }

            return resourceString;
        }

        /// <summary>
        /// Ok button click event handler: close the dialog.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A RoutedEventArgs that contains the event data.</param>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult.
            this.Close();
        }

        #region IModalWindow Members

        /// <summary>
        /// The IModalWindow members are explicit and forward to Window, so a dialog service can
        /// show and close the window through the interface alone.
        /// </summary>
        bool? IModalWindow.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
            // Setting DialogResult closes the window and throws InvalidOperationException unless
            // the window was opened with ShowDialog.
            set
            {
                base.DialogResult = value;
            }
        }

        event EventHandler IModalWindow.Closed
        {
            add
            {
                this.Closed += value;
            }

            remove
            {
                this.Closed -= value;
            }
        }

        void IModalWindow.Show()
        {
            this.Show();
        }

        bool? IModalWindow.ShowDialog()
        {
            return this.ShowDialog();
        }

        object IModalWindow.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        void IModalWindow.Close()
        {
            this.Close();
        }

        #endregion
    }
}
