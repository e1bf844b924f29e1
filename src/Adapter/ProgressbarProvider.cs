/*
 * Bridges progress reporting to a progress window obtained as a COM service, driving one global
 * activity and an optional sub-activity that each count 100 steps. The window and its notification
 * sink are set up at construction. StartNewGlobalProgress then registers the global activity, Step
 * maps caller steps through the active range onto it, and reaching 100 unregisters and releases
 * both activities. CloseProgressbar finishes the current progress and releases the window, after
 * which StartNewGlobalProgress returns false because no window is held.
 */
using System;
using DSCommon.MessageHandler.Service;
using torneTec.Common.ServiceProvider;
using System.Diagnostics;
using System.Runtime.InteropServices;
using torneTec.Common.ServiceProviderInterfaces;
using torneTec.Common.ProgressWindow;
using torneTec.Common.CmnDSBasicDialogsWrapper;
using torneTec.ModelDesk.PlotManagerInterfaces;

using System.Windows.Forms;

namespace torneTec.ModelDesk.PlotManager.Adapter
{
    public class ProgressbarProvider : Control, IProgressProvider
    {
        /// <summary>
        /// Stays null when the service lookup fails or the GUID is empty, in which case
        /// StartNewGlobalProgress registers nothing.
        /// </summary>
        IProgressWindowInternal m_ProgressWindow = null;


        _ProgressActivity m_SubActivity = null;
        _ProgressActivity m_GlobalActivity = null;

        string title = null;
        string description = null;


        /// <summary>
        /// Returned by AdviseProgressNotificationSink and passed back by Uninitialize to detach the
        /// same sink.
        /// </summary>
        uint m_ProgressWindowCookie;

        ProgressNotificationSink m_ProgressNotificationSink;


        /// <summary>
        /// The default range 0..100 maps caller steps one to one onto the global activity until
        /// SetActiveStepRange changes it.
        /// </summary>
        int m_activeRangeHigh = 100;
        int m_activeRangeLow = 0;

        public ProgressbarProvider()
        {
            CreateHandle();
            // The sink must exist before GetProgressWindow runs, because that method advises it to
            // the window.
            m_ProgressNotificationSink = new ProgressNotificationSink(this);
            GetProgressWindow();
        }

        public void GetProgressWindow()
        {
            torneTec.Common.ServiceProvider.ServiceProvider sp = new torneTec.Common.ServiceProvider.ServiceProviderClass();
            Guid serviceGuid = typeof(_ProgressWindow).GUID;

            if (Guid.Empty != serviceGuid)
            {
                try
                {
                    // The service is looked up by the COM interface GUID of _ProgressWindow; a
                    // SystemException from the lookup or the cast leaves the window null.
                    _ProgressWindow progressWindow = (_ProgressWindow)((ISpServiceProvider)sp).GetService(serviceGuid);

                    if (null != progressWindow)
                    {

                        m_ProgressWindow = (IProgressWindowInternal)progressWindow;                                             
                        m_ProgressWindowCookie = m_ProgressWindow.AdviseProgressNotificationSink(m_ProgressNotificationSink);
                    }
                }
                catch (SystemException) 
                {  
                    m_ProgressWindow = null; 
                }  
            }
            else
            {
                m_ProgressWindow = null;
            }
        }


        internal void RegisterActivity(_ProgressActivity Activity)
        {
            // Only an activity carrying the same IDs that StartNewGlobalProgress registers the
            // global activity with gets a sub-activity, which takes the description saved there.
            if (Activity.ActivityID == 10 
                && Activity.ComponentID == 600)
            {
                m_SubActivity = m_ProgressWindow.RegisterActivity(700, 11, m_ProgressNotificationSink, "SubActivity1");
                m_SubActivity.Description = description;
                m_SubActivity.StepCount = 100;
            }
        }


        #region IProgressProvider Members

        public void SetActiveStepRange(int minVal, int maxVal)
        {
            m_activeRangeHigh = maxVal;
            m_activeRangeLow = minVal;
        }


        public void Step(int steps)
        {
            if (m_GlobalActivity == null)
                return;

            // Scales steps by the range width in percent from the range's low bound; with range
            // 20..80 and steps 50, this gives 20 + (60 / 100.0) * 50 = 50.
            int global_steps = m_activeRangeLow + (int)((m_activeRangeHigh - m_activeRangeLow) / 100.0 * steps);

            // Steps from the activity's current value up to the target, so progress never moves
            // back; with Value 30 and a target of 50 the loop runs 20 times, and a target at or
            // below Value runs it zero times.
            for (int i = m_GlobalActivity.Value; i < (global_steps); i++)
            {
                m_GlobalActivity.Step();

                if(m_SubActivity!=null)
                    m_SubActivity.Step();
            }

            // At 100 both activities are unregistered, released and set to null, which lets
            // StartNewGlobalProgress register a new global activity; failures in this block are
            // ignored.
            if (m_GlobalActivity.Value == 100)
            {
                try
                {
                    m_ProgressWindow.UnregisterActivity(m_GlobalActivity);
                    m_ProgressWindow.UnregisterActivity(m_SubActivity);

                    Marshal.FinalReleaseComObject(m_GlobalActivity);
                    Marshal.FinalReleaseComObject(m_SubActivity);

                    m_GlobalActivity = null;
                    m_SubActivity = null;
                }
                catch (Exception)
                {
                }
            }
        }

        public void ChangeDescription(string description)
        {
            if (m_SubActivity != null)
                m_SubActivity.Description = description;
        }

        public void ChangeTitle(string title)
        {
            if (m_GlobalActivity != null)
                m_GlobalActivity.Description = title;
        }

        /// <summary>
        /// Returns false and changes nothing while a global activity is still running or when no
        /// progress window is available.
        /// </summary>
        public bool StartNewGlobalProgress(string title, string description)
        {
            if (m_GlobalActivity == null && m_ProgressWindow != null)
            {
                this.title = title;
                this.description = description;


                m_GlobalActivity = m_ProgressWindow.RegisterActivity(600, 10, m_ProgressNotificationSink, "GlobalActivity");
                m_GlobalActivity.Description = title;
                m_GlobalActivity.StepCount = 100;



                return true;
            }

            return false;
        }

        public void CloseProgressbar()
        {
            // Stepping by 100 over the full range drives the global activity to its end so it is
            // unregistered before the window is released.
            SetActiveStepRange(0, 100);
            Step(100);
            Uninitialize();
        }

        private void Uninitialize()
        {
            DestroyHandle();

            if (m_ProgressWindow != null)
            {
                try
                {
                    m_ProgressWindow.UnadviseProgressNotificationSink(m_ProgressWindowCookie);
                    Marshal.ReleaseComObject(m_ProgressWindow);
                    m_ProgressWindow = null;

                    // Activities still held here were not released by Step because the global one
                    // never reached 100; the sub-activity is released only together with the
                    // global one.
                    if (m_GlobalActivity != null)
                    {
                        Marshal.ReleaseComObject(m_GlobalActivity);
                        m_GlobalActivity = null;

                        if (m_SubActivity != null)
                        {
                            Marshal.ReleaseComObject(m_SubActivity);
                            m_SubActivity = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
    }
}
