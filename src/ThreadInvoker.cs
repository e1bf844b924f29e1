using System;
using System.Windows.Forms;

namespace torneTec.ModelDesk.PlotManager;

/// <summary>
/// ThreadInvoker is for invoking method in desired thread.
/// </summary>
public static class ThreadInvoker
{
    /// <summary>
    /// Marshalling target. It stays null until Init runs, and while it is null every Invoke call
    /// silently does nothing and InvokeWithRetVal returns null.
    /// </summary>
    private static Control mainThreadControl=null;

    /// <summary>
    /// Must be called to initialize ThreadInvoker.
    /// </summary>
    public static void Init()
    {
        if (mainThreadControl == null)
        {
            // The control binds to the thread that creates its handle, so Init must run on the UI
            // thread. Later calls are ignored, so a first call from another thread cannot be
            // corrected.
            mainThreadControl = new Control();
            mainThreadControl.CreateControl();
            mainThreadControl.Visible = false;
        } 
    }

    /// <summary>
    /// Invoke method in main thread. If invoke required, it waits for method to return.
    /// </summary>
    /// <param name="method"></param>
    public static void Invoke(Delegate method)
    {
        if (mainThreadControl != null )
        {
            if (mainThreadControl.InvokeRequired)
            {
                // Control.Invoke blocks the calling thread until the UI thread has run the
                // delegate, so this deadlocks if the UI thread is waiting on the caller.
                mainThreadControl.Invoke(method);
            }
            else
            {
                // Already on the UI thread, so the call runs in place. DynamicInvoke wraps any
                // exception the delegate throws in TargetInvocationException.
                method.DynamicInvoke();
            }
        }
    }

    /// <summary>
    /// Invoke method in main thread which returns some value. If invoke required, it gets invoke method return value and retuns it to the caller.
    /// </summary>
    /// <returns></returns>
    public static object InvokeWithRetVal(Delegate method)
    {
        object retObj = null;
        if (mainThreadControl != null )
        {
            if (mainThreadControl.InvokeRequired)
            {
                // The value comes back boxed as object and the caller must cast it. A void
                // delegate gives null.
                retObj = mainThreadControl.Invoke(method);
            }
            else
            {
                retObj=method.DynamicInvoke();
            }
        }
        return retObj;
    }

    /// <summary>
    /// Invoke method in main thread with arguments provided in params array. If invoke required, it waits for method to return.
    /// </summary>
    /// <param name="method"></param>
    /// <param name="args"></param>
    public static void Invoke(Delegate method, params object[] args)
    {
        if (mainThreadControl != null)
        {
            if (mainThreadControl.InvokeRequired)
            {
                // The args array is passed as is; its count and types must match the delegate's
                // parameters, or the call throws.
                mainThreadControl.Invoke(method, args);
            }
            else
            {
                method.DynamicInvoke(args);
            }
        }
    }

    /// <summary>
    /// Invoke method in main thread with arguments provided in params array. If invoke required, it gets invoke method return value and retuns it to the caller.
    /// </summary>
    /// <param name="method"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public static object InvokeWithRetVal(Delegate method, params object[] args)
    {
        object retObj = null;
        if (mainThreadControl != null)
        {
            if (mainThreadControl.InvokeRequired)
            {
                retObj = mainThreadControl.Invoke(method,args);
            }
            else
            {
                retObj = method.DynamicInvoke(args);
            }
        }
        return retObj;
    }
}
