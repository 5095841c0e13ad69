/*
 * Abstract base for custom request handlers: the constructor stores the HTTP context and handler
 * definition, and derived classes do the work in ProcessRequest.
 */
using CalnoVik.Configuration;
using CalnoVik.Licensing;

namespace CalnoVik.Web
{
    public abstract class CustomWebHandler : LicensedClass
    {
        #region Fields

        #region Direct Method Calls

        protected HttpContext context;
        protected CustomHandlerDefinition definition;
        #endregion

        #region Other
        /// <summary>
        /// The only constructor sets this to true.
        /// </summary>
        protected readonly bool isValid;
        #endregion


        #endregion

        #region Properties
        #region Context
        public HttpContext Context
        {
            get { return context; }
        }
        #endregion

        #region Definition

        protected CustomHandlerDefinition Definition
        {
            get { return definition; }
        }
        #endregion

        #region ValidCode
        /// <summary>
        /// Returns a fixed string decoded as UTF-8 from a constant byte array when isValid is true,
        /// and null otherwise.
        /// </summary>
        internal string ValidCode
        {
            get
            {
                string validCode = null;
                if(isValid)
                {
                    byte[] codeCharacters = new byte[]{48,48,48,48,48,48,48,48,48,48};
                    validCode = System.Text.Encoding.UTF8.GetString(codeCharacters);
                }
                return validCode;
            }
        }
        #endregion
        #endregion

        #region Constructors & Destructors
        protected internal CustomWebHandler(HttpContext context, SettingsManager settingsManager, 
            CustomHandlerDefinition definition)
        {
            this.context = context;
            this.definition = definition;
            isValid = true;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds no cleanup of its own and only forwards to the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Derived classes handle the request here using Context and Definition.
        /// </summary>
        public abstract void ProcessRequest();

        #endregion
    }
}
