/*
 * Hosts an add-in inside a shell screen. The screen subject names the add-in type, which is
 * resolved from the container passed to InitializeScreen. The resolved contract supplies the
 * header and content. If the type is not a screen contract, or any step throws, the content
 * becomes a formatted message naming the type. The base initialization always runs last.
 */
using BelneLia.Visualisation.CommonShell;
using BelneLia.AspenPlus.AddInContracts;
using System;
using BelneLia.RensaVex.Localization;
namespace BelneLia.RensaVex.Modules.ScreenAddIn
{    /// <summary>
     /// Class of HysysAddInScreen. This screen class hosts the content of an add-in.
     /// </summary>
    public class HysysAddInScreen : ScreenContentControl
    {
        #region Properties
        /// <summary>
        /// Get or set ScreenContentControl.
        /// </summary>
        public IUnityContainer Container { get; private set; }

        public AddInScreenSubject Subject { get; private set; }
        #endregion //Properties

        #region Constructor

        /// <summary>
        /// default constructor, which requires the container as input.
        /// </summary>
        /// <param name="container">container to provide registered objects like event aggregator.</param>
        public HysysAddInScreen(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            // InitializeScreen resolves the add-in from its own container argument, not from this
            // property.
            Container = container;
        }


        #endregion

        #region Screen Interface

        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {

            Subject = screenSubject as AddInScreenSubject;
            // A subject of another type, or one with no add-in type, skips loading and leaves
            // Content unchanged.
            if (null != Subject && null != Subject.AddInType)
            {
                try
                {

                    IScreenContract addInScreenContract = container.Resolve(Subject.AddInType) as IScreenContract;
                    if (addInScreenContract != null)
                    {
                        // The initializer only acts on ACE screen contracts, and its ACE step has
                        // an empty body. It runs before Header and content are read.
                        AddInScreenInitializer.InitializeScreenContract(addInScreenContract, container);
                        this.Header = addInScreenContract.Header;
                        Content = addInScreenContract.GenerateAddInContent();
                    }
                    else
                    {
                        Content = string.Format(HysysAddInScreenResource.CannotLoadAddIn, Subject.AddInType.ToString());
                    }
                }
                catch
                {
                    // The bare catch covers resolution, initializer, Header and content failures
                    // alike, so a Header that was already set may remain.
                    Content = string.Format(HysysAddInScreenResource.ErrorLoadingAddIn, Subject.AddInType.ToString());
                }

            }

            // This runs after Content has been set, whether the add-in loaded or not.
            base.InitializeScreen(container, screenSubject, screenState);
        }
        #endregion //Screen Interface
    }
}
