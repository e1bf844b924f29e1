/*
 * Manages the one active layout configuration of an experiment: creating it, activating it from a
 * file, opening, closing, saving, saving under a new name and removing its reference, while
 * keeping the project tree nodes and message output in step. Most public operations open message
 * groups, set a temporary message display type, report caught exceptions as internal-exception
 * messages and return a bool. Activation builds a configuration from a new measurement manager,
 * layout manager and trigger manager, links the file, adds tree nodes and loads it, which leaves
 * it in the Closed state; OpenConfiguration then opens it and enables its nodes. State changes go
 * through SetConfigurationState, which acts only while a configuration is active, so the order of
 * state calls and RedeemInternalMembers matters. Project events switch layouter subscriptions on
 * and off, and those subscriptions hand each opened layout document to the active layout manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using MDLDProjectManagerInternalLib;
using torneTec.Common.MessageHandler;
using torneTec.ModelDesk.BaseLibraries.Controls;
using torneTec.ModelDesk.BaseLibraries.FrameSupport;
using torneTec.ModelDesk.PlotManager;
using torneTec.ModelDesk.PlotManager.Adapter;
using torneTec.ModelDesk.PlotManager.GUI;
using torneTec.ModelDesk.PlotManager.Automation;
using torneTec.ModelDesk.PlotManager.Configuration;
using torneTec.ModelDesk.PlotManager.Layouts;
using torneTec.ModelDesk.PlotManager.Measurements;
using torneTec.ModelDesk.PlotManager.Messages;
using torneTec.ModelDesk.PlotManager.Serialization;
using torneTec.ModelDesk.PlotManager.Trigger;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.ProjectAccessInterfaces.Enums;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.Visualization.Layouter;

namespace torneTec.ModelDesk.PlotManager.Configuration
{
    public partial class LayoutConfigurationManager : NotifyPropertyChangedBase, ILayoutConfigurationManager
    {
        #region Fields

        /// <summary>
        /// Current configuration. It is normally set through ActiveLayoutConfiguration so that
        /// listeners get a change notification, but the reload path in CloseConfiguration reads and
        /// loads through this field directly after setting the property.
        /// </summary>
        private ILayoutConfiguration activeLayoutConfiguration;
        private IMDLDParametrizationAdapter parametrizationAdapter;
        /// <summary>
        /// Built in the constructor from the serialization helper. It is shared with every layout,
        /// trigger and measurement manager created here, and it also serves the save-as and
        /// open-from-pool dialogs.
        /// </summary>
        private IRestrictedFileDialogProvider restrictedFileDialogProvider;
        private ISerializationHelper serializationHelper;
        private TriggerEditControl triggerEditControl;
        private ProjectManagerEvents projectManagerEvents;
        private ITriggerSerializer triggerSerializer;
        private IDataAcquisitionManager dataAcquisitionManager;
        /// <summary>
        /// Automation wrapper created on demand by AutomationWrapper. CloseConfiguration marks it
        /// invalid and drops it, so the next access, or a successful save-as, yields a new instance
        /// bound to the configuration active at that time.
        /// </summary>
        private ActivePlottingAutomation automation;
        private IMessageWrapperExt messageManager;
        /// <summary>
        /// Handed to each MeasurementManager that CreateMeasurementManagerInstance builds.
        /// </summary>
        private ISignalSelector signalSelectorView;

        #endregion


        #region Construction / Destruction

        /// <summary>
        ///   Initializes a new instance of the LayoutConfigurationManager class.
        /// </summary>
        public LayoutConfigurationManager(IMessageWrapperExt messageManager,
                                          IMDLDProjectManagerAdapter projectManagerAdapter,
                                          ISerializationHelper serializationHelper,
                                          ITriggerSerializer triggerSerializer,
                                          IMDLDParametrizationAdapter parametrizationAdapter,
                                          IDataAcquisitionManager dataAcquisitionManager, TriggerEditControl triggerEditControl,
                                          ProjectManagerEvents projectManagerEvents, ISignalSelector signalSelectorView)
        {
            // All dependencies are stored before subscribing, because
            // AdviseForProjectManagerEvents reads projectManagerEvents and the dialog provider
            // below reads serializationHelper.
            this.messageManager = messageManager;
            this.projectManagerAdapter = projectManagerAdapter;
            this.serializationHelper = serializationHelper;
            this.triggerSerializer = triggerSerializer;
            this.parametrizationAdapter = parametrizationAdapter;
            this.dataAcquisitionManager = dataAcquisitionManager;
            this.triggerEditControl = triggerEditControl;
            this.projectManagerEvents = projectManagerEvents;
            this.signalSelectorView = signalSelectorView;

            // Only project update events are subscribed here. Layouter events are subscribed
            // later, when the project reports that it was created or opened.
            AdviseForProjectManagerEvents();

            // Must come after serializationHelper is assigned, because the provider is built from
            // that field.
            restrictedFileDialogProvider = new RestrictedFileDialogProvider(this.serializationHelper);
        }

        #endregion

        #region Properties

        #region ILayoutConfigurationManager Members

        /// <summary>
        ///   Gets or sets the active LayoutConfiguration.
        /// </summary>
        public ILayoutConfiguration ActiveLayoutConfiguration
        {
            get { return activeLayoutConfiguration; }
            // The setter is internal. Each set raises the change notification, including the sets
            // to null in ReleaseConfiguration, RedeemInternalMembers and Dispose.
            internal set
            {
                activeLayoutConfiguration = value;
                // Raised even when the same instance is set again. The reload path in
                // CloseConfiguration does this after RedeemInternalMembers has cleared the
                // property.
                OnPropertyChanged("ActiveLayoutConfiguration");
            }
        }

        /// <summary>
        /// Gets the one and only instance of IMA_ActivePlotting interface.
        /// </summary>
        public IMAActivePlotting AutomationWrapper
        {
            get
            {
                // Created on first access and kept until CloseConfiguration invalidates it or
                // SaveConfigurationAs replaces it.
                if (automation == null)
                {
                    automation = new ActivePlottingAutomation(this, dataAcquisitionManager);
                }

                return automation;
            }
        }

        /// <summary>
        ///   Gets the TriggerManager of the active LayoutConfiguration.
        /// </summary>
        public ITriggerManager TriggerManager
        {
            // Null while no configuration is active. The same holds for MeasurementManager and
            // LayoutManager, so callers of all three must expect null, as RedeemInternalMembers
            // and LayoutDocumentOpenedEventSink do.
            get { return ActiveLayoutConfiguration?.TriggerManager; }
        }

        /// <summary>
        ///   Gets the MeasurementManager of the active LayoutConfiguration.
        /// </summary>
        public IMeasurementManager MeasurementManager
        {
            get { return ActiveLayoutConfiguration?.MeasurementManager; }
        }

        /// <summary>
        ///   Gets the LayoutManager of the active LayoutConfiguration.
        /// </summary>
        public ILayoutManager LayoutManager
        {
            get { return ActiveLayoutConfiguration?.LayoutManager; }
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the state of the ActiveLayoutConfiguration has changed.
        /// </summary>
        public event ConfigurationStateChangedhandler ConfigurationStateChanged;

        #endregion

        #region Methods

        #region ILayoutConfigurationManager Members

        /// <summary>
        ///   Creates a new layout configuration.
        /// </summary>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool CreateNewLayoutConfiguration()
        {
            // blnResult reports success. blnCancelled stays true unless the user confirmed the
            // dialog and the old configuration was both closed and unreferenced. A cancelled
            // dialog or a refused close therefore produces neither the created message nor the
            // failed message.
            var blnResult = false;
            var blnCancelled = true;
            var newName = string.Empty;

            // This message group is closed at the end on every path, because exceptions inside the
            // try are caught.
            messageManager.OpenMessageGroup(new IDS_CONFIGURATION_CREATING());
            try
            {
                // With no active configuration MeasurementManager is null, so the dialog starts
                // with a sampling period of 0.001; otherwise it takes the current simulation
                // sampling period.
                var propertiesVM = new VMLayoutConfigurationPropertiesDialog(serializationHelper, projectManagerAdapter,
                                                                             messageManager,
                                                                             PropertiesDialogUsageType.CreateNew)
                                   {
                                       DialogTitle = Properties.Resources.IDS_TITLE_NEW_LAYOUT_CONFIGURATION,
                                       SamplingRate = MeasurementManager != null ? MeasurementManager.GetSimulationSamplingPeriod() : 0.001
                                   };

                var propertiesDialog = new LayoutConfigurationPropertiesDialog(propertiesVM);

                // The dialog is shown only when a serialization helper is present; otherwise the
                // method falls through and returns false with no result message.
                if (propertiesDialog != null && serializationHelper != null)
                {
                    var showResult = BaseDialogViewer.ShowDialog(propertiesDialog);
                    // Messages raised from here on are written and forwarded but not displayed,
                    // until the finally block resets the display type.
                    messageManager.MessageDisplayType = MessageDisplayType.NotDisplayed |
                                                        MessageDisplayType.Written |
                                                        MessageDisplayType.Forwarded;

                    // Short-circuit order: the dialog must be confirmed, then the current
                    // configuration closed (asking to save if it is dirty), then its reference
                    // removed. If any step returns false, nothing is created and blnCancelled
                    // stays true.
                    if (showResult && CloseConfiguration(CloseOptions.AskForSave) && RemoveConfigurationReference())
                    {
                        // The file name is the entered name plus ".xml". For example, entering
                        // "Engine" creates and reports "Engine.xml".
                        newName = propertiesVM.Name + ".xml";

                        // create new LayoutConfiguration
                        blnResult = NewLayoutConfiguration(newName, propertiesVM.Comment, propertiesVM.Author, DateTime.Now, DateTime.Now, propertiesVM.Downsampling, propertiesVM.SignalBufferSize, true);
                        // NewLayoutConfiguration has saved, added and activated the file, which
                        // leaves it loaded but Closed. Opening it here moves it to Open and
                        // enables its tree nodes. The result of OpenConfiguration does not change
                        // blnResult.
                        if (blnResult)
                        {
                            // Open LayoutConfiguration
                            OpenConfiguration();
                        }
                        // Reached once the user went through with creation, so a false blnResult
                        // now leads to the failure message.
                        blnCancelled = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the dialog, is reported here and blnResult
                // stays false. If the exception came before blnCancelled was cleared, no failure
                // message follows.
                messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
            }
            finally
            {
                // Runs even if no display type was set, for example when constructing or showing
                // the dialog threw.
                messageManager.ResetMessageDisplayType();
            }

            if (blnResult)
            {
                // Reports the name including the ".xml" extension.
                messageManager.Submit(new IDS_CREATED_NEW_FILE(Properties.Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION, newName));
            }
            else if (!blnCancelled)
            {
                messageManager.Submit(new IDS_CREATED_NEW_FILE_FAILED(newName));
            }

            // Closes the group opened at the start of the method.
            messageManager.CloseLastMessageGroup();

            return blnResult;
        }


        /// <summary>
        ///   Opens an existing layout configuration.
        /// </summary>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool OpenConfiguration()
        {
            // Stays false when there is no active configuration or it has no name. In that case no
            // message group is opened and no message is submitted.
            var blnResult = false;

            // Expects a configuration that ActivateLayoutConfiguration has already loaded; this
            // method only opens it.
            if (ActiveLayoutConfiguration?.Name != null)
            {
                // open new Configuration
                messageManager.OpenMessageGroup(new IDS_CONFIGURATION_OPENING(ActiveLayoutConfiguration.Name));
                try
                {
                    // Messages during opening are written without details and not displayed, until
                    // the finally block resets the display type.
                    messageManager.MessageDisplayType = MessageDisplayType.NotDisplayed |
                                                        MessageDisplayType.Written |
                                                        MessageDisplayType.NoDetails;
                    // Opening needs an active model from the parametrization adapter. Without one,
                    // a missing-model message is submitted and the open-failed message follows.
                    if (parametrizationAdapter.IsModelActive())
                    {
                        // Try to open new Configuration
                        if (ActiveLayoutConfiguration.Open() && EnableConfigurationNodes(true))
                        {
                            // Reached only when both Open and enabling the four tree nodes
                            // succeed. If either returns false, the state is not set to Open and
                            // the method returns false.
                            blnResult = true;
                            // Expands the configuration's node in the project tree.
                            projectManagerAdapter.ModifyNodeProperties(ActiveLayoutConfiguration.Name, DsENodeProperties.npEXPANDED, true, true);
                            // Set LayoutConfiguration state
                            SetConfigurationState(ConfigurationState.Open);
                        }
                    }
                    else
                    {
                        messageManager.Submit(new IDS_MISSING_MODEL());
                    }
                }
                catch (Exception e)
                {
                    messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                }
                finally
                {
                    // The display type is reset before the result message, so that the open and
                    // open-failed messages use the normal display settings.
                    messageManager.ResetMessageDisplayType();
                    // domain logic message
                    if (blnResult)
                    {
                        messageManager.Submit(new IDS_LAYOUTCONFIGURATION_OPEN());
                    }
                    else
                    {
                        messageManager.Submit(new IDS_LAYOUTCONFIGURATION_OPEN_FAILD());
                    }

                    // Closes the group opened above. Being in the finally block, it also runs
                    // after a caught exception.
                    messageManager.CloseLastMessageGroup();
                }
            }
            return blnResult;
        }

        /// <summary>
        ///   Closes the active layout configuration.
        /// </summary>
        /// <param name="options"></param>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool CloseConfiguration(CloseOptions options)
        {
            // failed stays true unless a close was actually attempted, so a declined or failed
            // save produces no close-failed message. showSuccessMessage is cleared when there was
            // nothing open to close. reload records that unsaved changes were discarded.
            var blnResult = false;
            var failed = true;
            var showSuccessMessage = true;
            var reload = false;
            // The automation wrapper is invalidated on every call, even when nothing is open or
            // the close later fails.
            if (automation != null)
            {
                automation.IsValid = false;
                automation = null;
            }
            // With no active configuration there is nothing to close: the method returns true
            // without a message.
            if (ActiveLayoutConfiguration != null)
            {
                if (ActiveLayoutConfiguration.IsOpen)
                {
                    // A configuration that is not dirty closes without asking.
                    var doClose = true;
                    // check if Configuration is dirty
                    if (ActiveLayoutConfiguration.IsDirty)
                    {
                        doClose = false;
                        // Create user msg
                        var messageOptions = MessageOptions.StandardButton;
                        // Flag test: AskForSave gives the prompt OK and Cancel buttons; otherwise
                        // it gets standard buttons. For example, AskForSave combined with
                        // RemoveRefernece still matches here.
                        if ((options & CloseOptions.AskForSave) == CloseOptions.AskForSave)
                        {
                            messageOptions = MessageOptions.OkCancelButton;
                        }
                        // Defaults to IDYES. In automated mode without Discard no prompt is shown,
                        // so the changes are saved before closing.
                        var result = DialogResultCode.IDYES;
                        // Discard takes precedence over prompting: the answer becomes IDNO, so the
                        // configuration closes and is reloaded from its file.
                        if ((options & CloseOptions.Discard) == CloseOptions.Discard)
                        {
                            // closed without a question: the changes are discarded
                            result = DialogResultCode.IDNO;
                        }
                        else if (!messageManager.IsAutomated)
                        {
                            // The answer decides: IDYES saves, IDNO discards, and any other answer
                            // leaves doClose false, so the configuration stays open and false is
                            // returned.
                            result = messageManager.Submit(
                                         new IDS_LAYOUTCONFIGURATION_CHANGE(ActiveLayoutConfiguration.Name), messageOptions,
                                         default(DialogResultCode));
                        }
                        // If SaveConfiguration returns false, doClose stays false and the
                        // configuration stays open. failed is still true, so no close-failed
                        // message is submitted.
                        if (result == DialogResultCode.IDYES)
                        {
                            if (SaveConfiguration())
                            {
                                // save was successful
                                doClose = true;
                            }
                        }
                        else if (result == DialogResultCode.IDNO)
                        {
                            // the changes are dropped: the configuration is reloaded once it is closed
                            doClose = true;
                            // The configuration is reloaded after closing, so that the in-memory
                            // copy drops the discarded changes.
                            reload = true;
                        }
                    }
                    // close LayoutConfiguration
                    if (doClose)
                    {
                        // From here on, a false result counts as a failed close and gets the
                        // close-failed message.
                        failed = false;
                        try
                        {
                            // The state is set to Closing before Close. If an exception is thrown,
                            // the catch block sets it back to Open.
                            SetConfigurationState(ConfigurationState.Closing);
                            messageManager.MessageDisplayType =
                                MessageDisplayType.WarningAndError |
                                MessageDisplayType.Written;
                            // Close receives the caller's options unchanged.
                            if (ActiveLayoutConfiguration.Close(options))
                            {
                                // Without RemoveRefernece the configuration stays active but
                                // closed. With it, RedeemInternalMembers removes all references
                                // and clears the active configuration.
                                if ((CloseOptions.RemoveRefernece & options) != CloseOptions.RemoveRefernece)
                                {
                                    if (reload)
                                    {
                                        // reload active configuration: its references are removed first, so that it
                                        // holds exactly what its file holds
                                        var configuration = ActiveLayoutConfiguration;
                                        // The serializer and the file path are computed before
                                        // RedeemInternalMembers, because that call sets the active
                                        // configuration to null. The path is built from the
                                        // configuration's name with a null extension argument.
                                        var serializer = CreateLayoutConfigurationSerializerInstance();
                                        var filePath = serializationHelper.GenerateAbsoluteFilePath(FileTypes.LayoutConfiguration, activeLayoutConfiguration.Name, null);
                                        // Removes layout, measurement and trigger references,
                                        // unsubscribes the handler and clears the active
                                        // configuration. The same instance is then made active
                                        // again and reloaded from its file.
                                        RedeemInternalMembers();
                                        ActiveLayoutConfiguration = configuration;
                                        activeLayoutConfiguration.Load(filePath, serializer);
                                        // Subscribes again, because RedeemInternalMembers removed
                                        // this handler.
                                        ActiveLayoutConfiguration.SignalBufferSizeChanged += ActiveLayoutConfiguration_SignalBufferSizeChanged;
                                    }
                                    // Disables the tree nodes of the configuration, which is still
                                    // active but now closed. The return value does not affect
                                    // blnResult.
                                    EnableConfigurationNodes(false);
                                }
                                else
                                {
                                    // With RemoveRefernece the configuration is released along
                                    // with its references, so no configuration is active
                                    // afterwards.
                                    RedeemInternalMembers();
                                }
                                // Set State of this Configuration to CLOSED
                                SetConfigurationState(ConfigurationState.Closed);
                                // Only reached when Close returned true and nothing after it
                                // threw.
                                blnResult = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Set State of this Configuration to OPEN
                            SetConfigurationState(ConfigurationState.Open);
                            // Reports the exception after the state was set back to Open.
                            // blnResult stays false and, since failed is false, the close-failed
                            // message follows.
                            messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(),
                                                                             e.TargetSite.ToString(),
                                                                             e.Message));
                        }
                        finally
                        {
                            // Restores the message display type that was changed before Close.
                            messageManager.ResetMessageDisplayType();
                        }
                    }
                }
                else
                {
                    // A configuration that is loaded but not open counts as closed: the method
                    // returns true without a message.
                    blnResult = true;
                    showSuccessMessage = false;
                    // Even when nothing needs closing, RemoveRefernece still releases the
                    // references and clears the active configuration.
                    if ((CloseOptions.RemoveRefernece & options) == CloseOptions.RemoveRefernece)
                    {
                        RedeemInternalMembers();
                    }
                }
            }
            else
            {
                // No active configuration means nothing to close, which is reported as success
                // without a message.
                blnResult = true;
                showSuccessMessage = false;
            }

            // domain logic message
            if (blnResult)
            {
                if (showSuccessMessage)
                {
                    // Submitted only after an open configuration was actually closed.
                    messageManager.Submit(new IDS_LAYOUTCONFIGURATION_CLOSE());
                }
            }
            else
            {
                if (!failed)
                {
                    if (showSuccessMessage)
                    {
                        // Submitted only when Close returned false or threw after closing was
                        // decided; a save declined at the prompt stays silent.
                        messageManager.Submit(new IDS_LAYOUTCONFIGURATION_CLOSE_FAILD());
                    }
                }
            }
            // True also when nothing was active or open.
            return blnResult;
        }

        /// <summary>
        ///   Lets go of the closed active layout configuration (the experiment closes): it is no longer active, its
        ///   links are left as they are.
        /// </summary>
        public void ReleaseConfiguration()
        {
            // Unlike RedeemInternalMembers, this leaves references, links and state untouched. It
            // only removes the handler and clears the property.
            if (ActiveLayoutConfiguration != null)
            {
                ActiveLayoutConfiguration.SignalBufferSizeChanged -= ActiveLayoutConfiguration_SignalBufferSizeChanged;
                ActiveLayoutConfiguration = null;
            }
        }

        /// <summary>
        ///   Deletes the active layout configuration from the experiment and real time application.
        /// </summary>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool RemoveConfigurationReference()
        {
            var result = false;

            // With no active configuration there is nothing to remove, and true is returned.
            if (ActiveLayoutConfiguration != null)
            {
                // The name is captured before closing, because RedeemInternalMembers later clears
                // the active configuration.
                var resultName = ActiveLayoutConfiguration.Name;

                // save the actual state to disk
                if (CloseConfiguration(CloseOptions.AskForSave))
                {
                    // delete configuration from experiment
                    try
                    {
                        // Unloading is set while the configuration is still active;
                        // RedeemInternalMembers then moves it to Redeeming and Unloaded before
                        // clearing it.
                        SetConfigurationState(ConfigurationState.Unloading);
                        messageManager.MessageDisplayType =
                            MessageDisplayType.WarningAndError |
                            MessageDisplayType.Written;
                        // The references are removed first: their links lie below the configuration's nodes,
                        // which go with the configuration's link.
                        RedeemInternalMembers();

                        // Removes the configuration's link from the experiment after its
                        // references are gone. Exceptions from it are reported inside
                        // RemoveConfigurationLink.
                        RemoveConfigurationLink();
                        // set State of this Configuration to UNLOADED
                        SetConfigurationState(ConfigurationState.Unloaded);
                        // A refused close in CloseConfiguration skips this whole block, so the
                        // method returns false without either reference message.
                        result = true;
                    }
                    catch (Exception e)
                    {
                        // set State of this Configuration to CLOSED
                        SetConfigurationState(ConfigurationState.Closed);
                        messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(),
                                                                         e.TargetSite.ToString(),
                                                                         e.Message));
                    }
                    finally
                    {
                        messageManager.ResetMessageDisplayType();
                    }

                    // domain logic message
                    if (!result)
                    {
                        // The captured name is used here, because the active configuration may
                        // already be null.
                        messageManager.Submit(new IDS_REMOVED_REFERENCE_FAILED(Properties.Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION, resultName));
                    }
                    else
                    {
                        // Same captured name as above, since RedeemInternalMembers cleared the
                        // active configuration.
                        messageManager.Submit(new IDS_REMOVED_REFERENCE_SUCCESSFUL(Properties.Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION, resultName));
                    }
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Saves the active layout configuration.
        /// </summary>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool SaveConfiguration()
        {
            var result = false;
            // A new serializer is created for each save.
            var serializer = CreateLayoutConfigurationSerializerInstance();

            // if ActiveLayoutConfiguration not null and open save it
            if (ActiveLayoutConfiguration != null && ActiveLayoutConfiguration.IsOpen)
            {
                // Only an open active configuration is saved. Otherwise false is returned without
                // any message.
                try
                {
                    messageManager.MessageDisplayType =
                        MessageDisplayType.WarningAndError |
                        MessageDisplayType.Written;
                    // The configuration writes itself through the serializer, and its bool result
                    // becomes the method's result.
                    if (ActiveLayoutConfiguration.Save(serializer))
                    {
                        result = true;
                    }
                }
                catch (Exception e)
                {
                    messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(),
                                                                     e.TargetSite.ToString(),
                                                                     e.Message));
                }
                finally
                {
                    messageManager.ResetMessageDisplayType();
                    // In the finally block, so after a caught exception the save-failed message
                    // follows the exception message.
                    if (result)
                    {
                        // Reports the name under which the configuration was saved.
                        messageManager.Submit(new IDS_CONFIGURATION_SAVED(ActiveLayoutConfiguration.Name));
                    }
                    else
                    {
                        messageManager.Submit(new IDS_LAYOUT_CONFIGURATION_SAVE_FAILED());
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Saves the active layout configuration to a new file. A dialog appears in which
        ///  the path and file name must be entered.
        /// </summary>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool SaveConfigurationAs()
        {
            var result = false;
            var saveConfiguration = true;

            // With no active configuration no dialog is shown and false is returned.
            if (ActiveLayoutConfiguration != null)
            {
                // open dialog
                var filePath = restrictedFileDialogProvider.SaveRestrictedFileDialog(FileTypes.LayoutConfiguration);

                // A null path means the dialog was cancelled: nothing is saved and false is
                // returned without a message.
                if (filePath != null)
                {
                    if (File.Exists(filePath))
                    {
                        // An existing file needs confirmation. Only IDYES continues; any other
                        // answer returns false without a message.
                        var outResult = messageManager.Submit(
                            new IDS_LAYOUTCONFIGURATION_CREATE_OVERWRITE(filePath));

                        saveConfiguration = (DialogResultCode.IDYES == outResult);
                    }
                }
                else
                {
                    saveConfiguration = false;
                }

                if (saveConfiguration)
                {
                    // Passes true because the file either does not exist or the user agreed to
                    // overwrite it.
                    result = SaveConfigurationAs(filePath, true);
                }
            }
            return result;
        }

        /// <summary>
        /// Generates the absolute filepath for a given filename. 
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// Absolute filepath.
        /// </returns>
        public string GenerateAbsoluteFilePath(string fileName)
        {
            // Builds the path with the ".xml" extension from the given name.
            return serializationHelper.GenerateAbsoluteFilePath(FileTypes.LayoutConfiguration, fileName, ".xml");
        }

        /// <summary>
        /// Saves the active layout configuration to a new file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="overwriteExisting">if set to <c>true</c> the file at the <paramref name="filePath"/> will be overwritten.</param>
        /// <returns></returns>
        public bool SaveConfigurationAs(string filePath, bool overwriteExisting)
        {
            var result = false;
            // Continues when the file does not exist or overwriting is allowed. For example, an
            // existing file with overwriteExisting false gives false here, and the method returns
            // false without a message.
            var resetConfiguration = !File.Exists(filePath) || overwriteExisting;

            // Also needs an active configuration. If there is none but resetConfiguration is true,
            // only the save-failed message is submitted.
            if (resetConfiguration && ActiveLayoutConfiguration != null)
            {
                try
                {
                    messageManager.MessageDisplayType =
                        MessageDisplayType.WarningAndError |
                        MessageDisplayType.Written;

                    // The active configuration is saved under the new name with its layouts, captures and rules
                    // (the original file stays as it was last saved); that file is then linked and activated.
                    var name = ActiveLayoutConfiguration.Name;
                    // Only the file name part of filePath becomes the new name.
                    var newName = Path.GetFileName(filePath);
                    var saved = false;
                    try
                    {
                        // The name is changed just for this save. The finally block restores it
                        // even if Save throws, so the active configuration keeps its own name
                        // until activation replaces it.
                        ActiveLayoutConfiguration.Name = newName;
                        saved = ActiveLayoutConfiguration.Save(CreateLayoutConfigurationSerializerInstance());
                    }
                    finally
                    {
                        ActiveLayoutConfiguration.Name = name;
                    }
                    // Short-circuit order: save under the new name, add the new file to the
                    // project in user scope, then activate it. Activation closes the current
                    // configuration (asking to save) and removes its reference, because the names
                    // differ, then loads and links the new file.
                    if (saved && projectManagerAdapter.AddFile(serializationHelper.GenerateRelativeFilePath(FileTypes.LayoutConfiguration, newName),
                                                               ScopeType.SYE_SCOPE_USER, ExperimentContentType.ET_VISU_LAYOUTCONFIGURATION) &&
                        ActivateLayoutConfiguration(newName, true))
                    {
                        result = true;
                        // The activated configuration is only loaded and Closed, so it is opened
                        // here. Its result does not affect the return value.
                        OpenConfiguration();

                        // Binds a new automation wrapper to the new active configuration;
                        // CloseConfiguration already invalidated the old one during activation.
                        automation = new ActivePlottingAutomation(this, dataAcquisitionManager);
                    }
                }
                catch (Exception e)
                {
                    messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(),
                                                                     e.TargetSite.ToString(),
                                                                     e.Message));
                }
                finally
                {
                    messageManager.ResetMessageDisplayType();
                }
            }

            if (result)
            {
                // On success this is the newly activated configuration's name.
                messageManager.Submit(new IDS_CONFIGURATION_SAVED(ActiveLayoutConfiguration.Name));
            }
            else if (resetConfiguration)
            {
                // Not submitted when resetConfiguration was false, that is, when an existing file
                // was not to be overwritten.
                messageManager.Submit(new IDS_LAYOUT_CONFIGURATION_SAVE_FAILED());
            }

            return result;
        }


        /// <summary>
        /// Activates a layout configuration chosen from the projects configurations pool.
        ///  A dialog appears in which a layout configuration must be chosen.
        /// </summary>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool ActivateLayoutConfigurationFromPool()
        {
            var blnResult = false;

            // Show file Open dialog
            var filePath = restrictedFileDialogProvider.OpenRestrictedFileDialog(FileTypes.LayoutConfiguration);

            // If opening of file is  Okay, start opening layout configuration
            if (!string.IsNullOrEmpty(filePath))
            {
                // Only the file name is passed on; ActivateLayoutConfiguration rebuilds the
                // relative and absolute paths from it.
                blnResult = ActivateLayoutConfiguration(Path.GetFileName(filePath), true,
                                                        CloseOptions.AskForSave);
            }
            return blnResult;
        }


        /// <summary>
        /// Opens a layout configuration from a specific file defined by the file name.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="addLink"></param>
        /// <param name="closeOptions"></param>
        /// <returns>true if successful; otherwise, false.</returns>
        public bool ActivateLayoutConfiguration(string fileName, bool addLink,
                                                CloseOptions closeOptions = CloseOptions.AskForSave)
        {
            // blnPreviousStepSuccess gates loading. It also decides whether a failure gets the
            // reference-failed message and the cleanup at the end.
            var blnResult = false;
            var blnPreviousStepSuccess = true;
            // The relative path is used for the experiment link, and the absolute path for
            // importing and loading.
            var fileInExperiment = serializationHelper.GenerateRelativeFilePath(FileTypes.LayoutConfiguration, fileName);
            var filePath = serializationHelper.GenerateAbsoluteFilePath(FileTypes.LayoutConfiguration, fileName);


            // A file missing from the pool is imported first. A failed import returns false before
            // any message group opens, and a file already present skips the import through
            // short-circuit evaluation.
            if (projectManagerAdapter.IsFileInPoolMissing(fileName, FileTypes.LayoutConfiguration) &&
                    projectManagerAdapter.ImportFile(filePath, DataFileType.Dscfx_pd, triggerSerializer) != ProjectDataSupportResult.OK)
            {
                return false;
            }
            // Every path from here on closes this group at the end.
            messageManager.OpenMessageGroup(new IDS_CONFIGURATION_ACTIVATING(fileName));

            // Remove reference to old Configuration
            if (ActiveLayoutConfiguration != null)
            {
                // The same name already active counts as success without reloading. For example,
                // activating "A.xml" while "A.xml" is active returns true and submits the
                // activated message.
                if (ActiveLayoutConfiguration.Name == fileName)
                {
                    blnPreviousStepSuccess = false;
                    blnResult = true;
                }
                else if (ActiveLayoutConfiguration.IsOpen)
                {
                    // An open configuration must close with the caller's options first. A refused
                    // close leaves blnPreviousStepSuccess false, so the method returns false with
                    // the old configuration still active and no cleanup.
                    if (CloseConfiguration(closeOptions))
                    {
                        // After a successful close, the old configuration's references and link
                        // are removed before the new one is loaded.
                        blnPreviousStepSuccess = RemoveConfigurationReference();
                    }
                    else
                    {
                        blnPreviousStepSuccess = false;
                    }
                }
                else
                {
                    // A loaded but closed configuration only needs its reference removed.
                    blnPreviousStepSuccess = RemoveConfigurationReference();
                }
            }


            // deserialize layout configuration data
            if (blnPreviousStepSuccess)
            {
                // Create new LayoutConfiguration
                var newLayoutConfiguration = CreateLayoutConfigurationInstance(fileName);

                // Create serializer instance
                var serializer = CreateLayoutConfigurationSerializerInstance();

                // deserialize LayoutConfiguration data file
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The new configuration and serializer exist before this point, but the
                    // configuration becomes active only after the link and the tree nodes are in
                    // place.
                    try
                    {
                        // Messages during loading are written and not displayed, until the finally
                        // block resets the display type.
                        messageManager.MessageDisplayType =
                            MessageDisplayType.NotDisplayed
                            | MessageDisplayType.Written
                            | MessageDisplayType.NoDetails
                            | MessageDisplayType.IncludeDetails;

                        // Starts as true, so that without addLink only node creation decides
                        // whether loading goes ahead.
                        bool success = true;
                        // Add Link to referenced directory
                        if (addLink)
                        {
                            // Links the file's relative path under the folder named by the
                            // simulation results resource.
                            success = projectManagerAdapter.AddLink(torneTec.ModelDesk.PlotManager.Properties.Resources.IDS_CONTEXTMENU_SIMULATION_RESULTS, fileInExperiment);
                        }

                        // Adds the layout, measurement, start trigger and stop trigger nodes under
                        // the configuration before it becomes active.
                        if (success && AddConfigurationNodes(fileName))
                        {
                            // Set Active layoutconfiguration
                            ActiveLayoutConfiguration = newLayoutConfiguration;
                            // Subscribed as soon as it is active, so that a failure below must
                            // unsubscribe, as the cleanup at the end does.
                            ActiveLayoutConfiguration.SignalBufferSizeChanged += ActiveLayoutConfiguration_SignalBufferSizeChanged;

                            // Loading layout configuration data
                            SetConfigurationState(ConfigurationState.Loading);

                            // Loads the file, then disables the nodes, because the configuration
                            // is loaded but not yet open. On success the state goes from Loading
                            // to Closed; on failure it stays Loading until the cleanup below
                            // clears the configuration.
                            if (newLayoutConfiguration.Load(filePath, serializer) && EnableConfigurationNodes(false))
                            {
                                // The configuration stays Closed; callers such as
                                // CreateNewLayoutConfiguration and SaveConfigurationAs open it
                                // afterwards.
                                blnResult = true;

                                // Set LayoutConfiguration state
                                SetConfigurationState(ConfigurationState.Closed);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Unloaded is applied only if the new configuration had already become
                        // active; otherwise SetConfigurationState does nothing.
                        blnResult = false;
                        // Set LayoutConfiguration state
                        SetConfigurationState(ConfigurationState.Unloaded);

                        messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(),
                                                                         e.TargetSite.ToString(),
                                                                         e.Message));
                    }
                    finally
                    {
                        // Restores the message display type set before loading.
                        messageManager.ResetMessageDisplayType();
                    }
                }
            }

            // domain logic message
            if (blnResult)
            {
                // Also submitted when the same configuration was already active.
                messageManager.Submit(new IDS_CONFIGURATION_ACTIVATED(ActiveLayoutConfiguration.Name));
            }
            else
            {
                if (blnPreviousStepSuccess)
                {
                    // Reached only after the old configuration was dealt with and loading failed,
                    // so the link added for the new file is removed and the new configuration is
                    // dropped.
                    messageManager.Submit(new IDS_REFERENCE_FAILED(Properties.Resources.IDS_USER_TYPE_LAYOUT_CONFIGURATION, fileName));
                    // Removes the experiment link; its result is not checked here.
                    RemoveConfigurationLink();

                    if (ActiveLayoutConfiguration != null)
                    {
                        // Unsubscribes before clearing, matching the subscription made when the
                        // configuration became active.
                        ActiveLayoutConfiguration.SignalBufferSizeChanged -= ActiveLayoutConfiguration_SignalBufferSizeChanged;
                        ActiveLayoutConfiguration = null;
                    }
                }
            }
            // Closes the activating group opened above.
            messageManager.CloseLastMessageGroup();
            return blnResult;
        }

        /// <summary>
        /// Runs when the active configuration reports a changed signal buffer size.
        /// </summary>
        private void ActiveLayoutConfiguration_SignalBufferSizeChanged(object sender, EventArgs e)
        {
            var config = ActiveLayoutConfiguration;
            // Only an open configuration is closed and reopened; a loaded but closed one needs
            // nothing here.
            if (config != null && config.IsOpen)
            {
                // Read before Submit, so the reopen decision uses the automation state at the time
                // of the prompt.
                var isAutomated = messageManager.IsAutomated;
                var result = messageManager.Submit(new IDS_ACTIVE_CONFIGURATION_SIGNAL_BUFFER_SIZE_CHANGED(config.Name));
                // Closes with AskForSave, so dirty changes are saved or discarded according to the
                // user's answer before reopening.
                CloseConfiguration(CloseOptions.AskForSave);
                // Reopens when automated, whatever the answer, or when the user answered IDYES;
                // otherwise the configuration stays closed.
                if (isAutomated || result == DialogResultCode.IDYES)
                {
                    OpenConfiguration();
                }
            }
        }

        /// <summary>
        /// this event handler is called when the active model for online parametrization changed.
        /// It reopens the active Layout configuration with the new model data
        /// </summary>
        /// <returns>Returns true when model could be opened successfully.</returns>
        public bool ActiveSimulationModelChanged()
        {
            // Same close-and-reopen pattern as the buffer size handler, triggered here by a change
            // of the active simulation model.
            var config = ActiveLayoutConfiguration;
            if (config != null && config.IsOpen)
            {
                var isAutomated = messageManager.IsAutomated;
                var result = messageManager.Submit(new IDS_ACTIVE_MODEL_CHANGED(config.Name));
                CloseConfiguration(CloseOptions.AskForSave);
                if (isAutomated || result == DialogResultCode.IDYES)
                {
                    OpenConfiguration();
                }
            }
            // Returns true on every path, including when nothing was reopened.
            return true;
        }

        /// <summary>
        /// Creates a new ILayoutConfiguration instance with the specified name.
        /// </summary>
        /// <param name="name">The name of the new layout configuration.</param>
        /// <returns>The newly created ILayoutConfiguration instance.</returns>
        public ILayoutConfiguration CreateLayoutConfigurationInstance(string name)
        {
            // The measurement manager is created first, because the layout and trigger managers
            // both take it.
            var measurementManager = CreateMeasurementManagerInstance();
            var layoutManager = CreateLayoutManagerInstance(measurementManager);
            var triggerManager = CreateTriggerManagerInstance(measurementManager);

            // Each call builds new managers. Building the layout manager also replaces the one
            // registered with the layouter's Configuration instance.
            return new LayoutConfiguration(name, messageManager, measurementManager, layoutManager, serializationHelper,
                                           triggerManager, projectManagerAdapter);
        }

        /// <summary>
        /// Creates a new ILayoutConfigurationSerializer instance.
        /// </summary>
        /// <returns>The newly created ILayoutConfigurationSerializer instance.</returns>
        public ILayoutConfigurationSerializer CreateLayoutConfigurationSerializerInstance()
        {
            // Fetches the serializer factory from the FactoryManager singleton on every call and
            // passes this manager to the serializer.
            return FactoryManager.Instance.GetFactory<ILayoutConfigurationSerializerFactory>().Create(
                messageManager, serializationHelper, projectManagerAdapter, this);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        ///   Performs tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases the managed members; SuppressFinalize skips finalization for
            // this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion


        #region virtual IDisposable Member

        /// <summary>
        ///   Performs tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        /// <param name="disposing">
        ///   True for disposing, false for not
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Everything is released only when disposing is true; with false nothing happens.
            if (disposing)
            {
                if (ActiveLayoutConfiguration != null)
                {
                    // The configuration is uninitialized before its handler is removed and the
                    // property cleared.
                    ActiveLayoutConfiguration.Uninitialize();
                    ActiveLayoutConfiguration.SignalBufferSizeChanged -= ActiveLayoutConfiguration_SignalBufferSizeChanged;
                    ActiveLayoutConfiguration = null;
                }

                // Layouter events are removed first, then project events, so that no project
                // update can subscribe again afterwards.
                UnadviseFromLayouterEvents();
                UnadviseProjectManagerEvents();

                // dispose managed objects
                projectManagerAdapter?.Dispose();
                // Only these dependencies are disposed. messageManager is only cleared, and
                // dataAcquisitionManager and signalSelectorView are left as they are.
                parametrizationAdapter?.Dispose();
                restrictedFileDialogProvider?.Dispose();
                serializationHelper?.Dispose();
                projectManagerEvents?.Dispose();
                triggerEditControl?.Dispose();
                triggerSerializer?.Dispose();

                // The fields are cleared after disposal, so the manager must not be used
                // afterwards.
                projectManagerAdapter = null;
                parametrizationAdapter = null;
                restrictedFileDialogProvider = null;
                serializationHelper = null;
                messageManager = null;
                projectManagerEvents = null;
                triggerEditControl = null;
                triggerSerializer = null;
            }
        }

        #endregion


        #region Event sink handling

        /// <summary>
        /// Advise for the project manager events.
        /// </summary>
        private void AdviseForProjectManagerEvents()
        {
            // Subscribes only if the events object was supplied to the constructor.
            if (projectManagerEvents != null)
            {
                // The handler switches layouter subscriptions when the project is created, opened,
                // closing or closed.
                projectManagerEvents.ProjectUpdated += ProjectUpdatedEventSink;
            }
        }

        /// <summary>
        /// Unadvise from the project manager events.
        /// </summary>
        private void UnadviseProjectManagerEvents()
        {
            // Mirrors AdviseForProjectManagerEvents and is called from Dispose.
            if (projectManagerEvents != null)
            {
                projectManagerEvents.ProjectUpdated -= ProjectUpdatedEventSink;
            }
        }

        /// <summary>
        ///   Event sink for the 'ProjectUpdated' event of the architect layouter.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="reason">The reason for project updates.</param>
        private void ProjectUpdatedEventSink(IDSProject project, UpdateReason reason)
        {
            // Created and Opened subscribe to layouter events; Closing and Closed unsubscribe.
            // Every other reason is ignored.
            switch (reason)
            {
                case UpdateReason.Created:
                case UpdateReason.Opened:
                    AdviseForLayouterEvents();
                    break;
                case UpdateReason.Closing:
                case UpdateReason.Closed:
                    UnadviseFromLayouterEvents();
                    break;
            }
        }

        /// <summary>
        /// Advise for the layouter events.
        /// </summary>
        private void AdviseForLayouterEvents()
        {
            // The layouter is looked up from ServiceProviderAdapter on each call, and nothing is
            // subscribed when it is not available.
            var xaLayouter = ServiceProviderAdapter.XDeskLayouter;
            if (xaLayouter != null)
            {
                // Subscribes only when the document manager is a LayoutDocumentManager.
                if (xaLayouter.DocumentManager is LayoutDocumentManager documentManager)
                    documentManager.DocumentOpened += LayoutDocumentOpenedEventSink;
            }
        }

        /// <summary>
        /// Unadvise from the layouter events.
        /// </summary>
        private void UnadviseFromLayouterEvents()
        {
            // Looks up the layouter again, so it removes the handler from the current document
            // manager.
            var xaLayouter = ServiceProviderAdapter.XDeskLayouter;
            if (xaLayouter != null)
            {
                if (xaLayouter.DocumentManager is LayoutDocumentManager documentManager)
                    documentManager.DocumentOpened -= LayoutDocumentOpenedEventSink;
            }
        }

        /// <summary>
        ///   Event sink for the 'DocumentOpened' event of the architect layouter.
        /// </summary>
        /// <param name="layoutDocument">The current ILayoutDocument.</param>
        private void LayoutDocumentOpenedEventSink(ILayoutDocument layoutDocument)
        {
            // Passes each opened layout document to the active layout manager. It is ignored while
            // no configuration is active.
            LayoutManager?.InitializeLayoutDocument(layoutDocument);
        }

        #endregion

        #region Internal

        /// <summary>
        ///   Creates the instance of the LayoutManager.
        /// </summary>
        /// <returns>The LayoutManager instance.</returns>
        private ILayoutManager CreateLayoutManagerInstance(IMeasurementManager measurementManager)
        {
            // The layout manager shares the measurement manager and dialog provider with its
            // configuration and receives this manager.
            ILayoutManager layoutManager = new LayoutManager(projectManagerAdapter, serializationHelper,
                restrictedFileDialogProvider, messageManager, measurementManager, dataAcquisitionManager, this);
            // Registers the new layout manager with the layouter's Configuration instance. Each
            // created configuration replaces the previous registration.
            torneTec.Visualization.Layouter.Configuration.Instance.LayoutManager = layoutManager;
            return layoutManager;
        }

        /// <summary>
        ///   Creates the instance of the TriggerManager.
        /// </summary>
        /// <returns>The TriggerManager instance.</returns>
        private ITriggerManager CreateTriggerManagerInstance(IMeasurementManager measurementManager)
        {
            // The trigger manager uses the same measurement manager as the layout manager of its
            // configuration.
            return new TriggerManager(messageManager, measurementManager, triggerSerializer,
                                      projectManagerAdapter, serializationHelper, triggerEditControl,
                                      restrictedFileDialogProvider, dataAcquisitionManager, this);
        }

        /// <summary>
        ///   Creates the instance of the MeasurementManager.
        /// </summary>
        /// <returns>The MeasurementManager instance.</returns>
        private IMeasurementManager CreateMeasurementManagerInstance()
        {
            // Data acquisition and the back reference to this manager are set through properties
            // after construction.
            MeasurementManager measurementManager = new MeasurementManager(projectManagerAdapter,
                signalSelectorView, serializationHelper, messageManager, restrictedFileDialogProvider, parametrizationAdapter);
            measurementManager.DataAcquisitionManager = dataAcquisitionManager;
            measurementManager.LayoutConfigurationManager = this;
            return measurementManager;
        }

        /// <summary>
        ///   Create an empty LayoutConfiguration.
        /// </summary>
        private bool NewLayoutConfiguration(string name, string comment, string author, DateTime createdTime,
                                            DateTime lastModifiedDate, long downsampling, long signalBufferSize,
                                            bool open)
        {
            // Stays false when the save, adding the file or activation fails. Only an exception
            // while adding or activating produces a message here.
            var blnResult = false;

            // Create new instance of layout configuration
            var newConfiguration = CreateLayoutConfigurationInstance(name);

            // Set informational properties of layout configuration
            newConfiguration.Author = author;
            // Descriptive properties are set before the first save, so that the new file contains
            // them.
            newConfiguration.Comment = comment;
            newConfiguration.CreatedDate = createdTime;
            newConfiguration.Downsampling = downsampling;
            newConfiguration.LastModifiedDate = lastModifiedDate;
            // The buffer size is set before activation subscribes to its change event, so setting
            // it here does not trigger a close and reopen.
            newConfiguration.SignalBufferSize = signalBufferSize;

            // Serialize the new layout configuration
            var serializer = CreateLayoutConfigurationSerializerInstance();

            // Only a saved configuration is added to the project. A failed save returns false
            // without a message from this method.
            if (newConfiguration.Save(serializer))
            {
                // The project needs the relative path of the new file.
                var relativePath = serializationHelper.GenerateRelativeFilePath(FileTypes.LayoutConfiguration, name);

                // Only adding and activating are guarded; an exception from the save above is left
                // to the caller.
                try
                {
                    // Add file to project
                    if (projectManagerAdapter.AddFile(relativePath, ScopeType.SYE_SCOPE_USER, ExperimentContentType.ET_VISU_LAYOUTCONFIGURATION))
                    {
                        // Activate layout configuration in experiment and get corresponding instance
                        blnResult = ActivateLayoutConfiguration(name, true);
                    }
                }
                catch (Exception e)
                {
                    // Reports the exception and returns false; CreateNewLayoutConfiguration then
                    // reports the failure.
                    messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                }
            }

            // On success the configuration loaded from the new file is active but still Closed.
            return blnResult;
        }

        /// <summary>
        ///   Adds the configuration nodes
        /// </summary>
        /// <returns>If the adding was successful.</returns>
        private bool AddConfigurationNodes(string configurationName)
        {
            // Any exception stops at the failing node and returns false; nodes already added stay
            // in the tree.
            var result = true;

            try
            {
                // Adds the four child nodes under the referenced configuration, with folder names
                // taken from the resources.
                projectManagerAdapter.AddNodeUnderReferencedLC(MdldProjectItemType.Layout,
                    Properties.Resources.IDS_DIR_EXP_LAOYUTS, configurationName);

                projectManagerAdapter.AddNodeUnderReferencedLC(MdldProjectItemType.Measurement,
                    Properties.Resources.IDS_DIR_EXP_MEASUREMENTS, configurationName);

                projectManagerAdapter.AddNodeUnderReferencedLC(MdldProjectItemType.StartTrigger,
                    Properties.Resources.IDS_DIR_EXP_START_TRIGGER, configurationName);

                projectManagerAdapter.AddNodeUnderReferencedLC(MdldProjectItemType.StopTrigger,
                    Properties.Resources.IDS_DIR_EXP_STOP_TRIGGER, configurationName);
            }
            catch (Exception e)
            {
                messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                result = false;
            }

            return result;
        }

        /// <summary>
        ///   Enables or disables the configuration nodes.
        /// </summary>
        /// <param name="enable">If true, the nodes will be enabled.</param>
        /// <returns>If the enabling/disabling was successful.</returns>
        private bool EnableConfigurationNodes(bool enable)
        {
            // Node paths are the configuration name, a slash and the folder resource name. With no
            // active configuration, the dereference throws and the exception is reported and false
            // returned.
            bool result = true;

            try
            {
                // npACCESSABLE is set to the given value for each of the four nodes, in the same
                // order as AddConfigurationNodes adds them.
                projectManagerAdapter.ModifyNodeProperties(ActiveLayoutConfiguration.Name + "/" + Properties.Resources.IDS_DIR_EXP_LAOYUTS,
                    DsENodeProperties.npACCESSABLE, enable, true);

                projectManagerAdapter.ModifyNodeProperties(ActiveLayoutConfiguration.Name + "/" + Properties.Resources.IDS_DIR_EXP_MEASUREMENTS,
                    DsENodeProperties.npACCESSABLE, enable, true);

                projectManagerAdapter.ModifyNodeProperties(ActiveLayoutConfiguration.Name + "/" + Properties.Resources.IDS_DIR_EXP_START_TRIGGER,
                    DsENodeProperties.npACCESSABLE, enable, true);

                projectManagerAdapter.ModifyNodeProperties(ActiveLayoutConfiguration.Name + "/" + Properties.Resources.IDS_DIR_EXP_STOP_TRIGGER,
                    DsENodeProperties.npACCESSABLE, enable, true);
            }
            catch (Exception e)
            {
                messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Removes all layout, measurement and trigger references and discards the active layout configuration.
        /// </summary>
        private void RedeemInternalMembers()
        {
            // Needs an active configuration: the handler removal below dereferences it without a
            // check.
            SetConfigurationState(ConfigurationState.Redeeming);

            // References are removed in order: layouts, measurements, start triggers, then stop
            // triggers.
            if (LayoutManager != null)
            {
                LayoutManager.RemoveAllLayoutReferences();
            }
            if (MeasurementManager != null)
            {
                MeasurementManager.RemoveAllMeasurementReferences();
            }
            if (TriggerManager != null)
            {
                // Start and stop triggers are removed in separate calls, one for each trigger
                // type.
                TriggerManager.RemoveAllTriggerReferences(TriggerType.Start);
                TriggerManager.RemoveAllTriggerReferences(TriggerType.Stop);
            }

            // The handler is removed so that the configuration no longer reaches this manager once
            // it is released.
            ActiveLayoutConfiguration.SignalBufferSizeChanged -= ActiveLayoutConfiguration_SignalBufferSizeChanged;

            // set while the configuration is still active: SetConfigurationState acts on the active one only
            SetConfigurationState(ConfigurationState.Unloaded);

            // Cleared last, so that the Unloaded state above still reaches the configuration and
            // the event listeners.
            ActiveLayoutConfiguration = null;
        }

        /// <summary>
        /// Removes the link to the selected layout configuration from the Experiment.
        /// </summary>
        /// <returns>If the deletion of the reference was successful.</returns>
        private bool RemoveConfigurationLink()
        {
            // The adapter's bool result is returned; an exception is reported and gives false.
            bool result = true;

            try
            {
                result = projectManagerAdapter.RemoveLink(string.Empty);
            }
            catch (Exception e)
            {
                messageManager.Submit(new IDS_INTERNAL_EXCEPTION(e.GetType().ToString(), e.TargetSite.ToString(), e.Message));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Raises the <see cref="ConfigurationStateChanged"/> event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="state">ConfigurationState of the layout configuration</param>
        private void RaiseConfigurationStateChanged(object sender, ConfigurationState state)
        {
            // The event is raised only when it has subscribers, with this manager as the sender.
            if (ConfigurationStateChanged != null)
            {
                ConfigurationStateChanged(sender, state);
            }
        }

        /// <summary>
        /// Sets the layout configuration state of the active layout configuration.
        /// </summary>
        /// <param name="state"></param>
        private void SetConfigurationState(ConfigurationState state)
        {
            // With no active configuration nothing is stored and no event is raised, so states set
            // after clearing the configuration are lost.
            if (ActiveLayoutConfiguration != null)
            {
                // The state is stored on the configuration before listeners are told about it.
                ActiveLayoutConfiguration.ConfigurationState = state;
                RaiseConfigurationStateChanged(this, state);
            }
        }

        /// <summary>
        /// Gets a list with all available configurations.
        /// </summary>
        /// <returns>A list with all available configurations.</returns>
        public List<string> GetAvailableConfigurations()
        {
            // The list is built in the order the adapter returns the objects.
            var configurations = new List<string>();
            foreach (var configuration in projectManagerAdapter.GetAvailableObjects(ScopeType.SYE_SCOPE_USER, ExperimentContentType.ET_VISU_LAYOUTCONFIGURATION))
            {
                // Each entry is converted with FileNameWithExtension before it is added.
                var configurationName = serializationHelper.FileNameWithExtension(configuration.ToString(), FileTypes.LayoutConfiguration, false);
                configurations.Add(configurationName);
            }

            return configurations;
        }

        #endregion

        #endregion
    }
}
