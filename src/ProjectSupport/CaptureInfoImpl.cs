/*
 * Builds capture data from a measurement. It reads each x-axis signal's time values once into a
 * lookup, then reads every signal's y values and pairs them with the time array of that signal's
 * time axis signal. GetUserData returns the sub-structure of the given user data whose field name
 * matches. Any exception while loading is swallowed, so Signals may hold only the signals read
 * before the failure.
 */
using System.Collections.Generic;
using torneTec.CSMatIO.Types;
using torneTec.ModelDesk.PlotManagerInterfaces;
using torneTec.ModelDesk.PlotManagerInterfaces.DataSupply;
using torneTec.ValueStoreKernelLib3;

namespace torneTec.ModelDesk.PlotManager.ProjectSupport
{
  internal class CaptureInfoImpl : IDSCaptureInfo
  {
    private MLStructure userData;

    public string FileName { get; } = string.Empty;

    public IList<IDSCaptureSignal> Signals { get; } = new List<IDSCaptureSignal>();

    public CaptureInfoImpl(IMeasurement measurement, MLStructure userData)
    {
      FileName = measurement.Name;
      this.userData = userData;

      try
      {
        IValueStore valueStore = null;
        Dictionary<ISignal, double[]> dictionary = new Dictionary<ISignal, double[]>();

        foreach (ISignal xAxisSignal in measurement.XAxisSignals)
        {
          double[] valuesTime = null;

          // A missing store leaves a null time array, so signals on this axis get null XValues.
          valueStore = measurement.GetTimeAxisValueStore(xAxisSignal);
          if (valueStore != null)
          {
            valuesTime = new double[valueStore.NumberOfMeasuredItems];
            // If the store doesn't support fast fill, the array stays all zeros with the measured
            // length.
            if (valueStore is IValueStoreFast fast)
              fast.Fill8ByteArray(valuesTime.Length, valuesTime, 5, 0);
          }

          // A duplicate x-axis signal makes Add throw, which ends loading here.
          dictionary.Add(xAxisSignal, valuesTime);
        }

        foreach (ISignal signal in measurement.SignalCollection.Signals)
        {
          CaptureSignal captureSignal = new CaptureSignal();
          captureSignal.Name = signal.Name;
          valueStore = measurement.GetValueStore(signal);
          double[] valuesY = new double[valueStore.NumberOfMeasuredItems];
          if (valueStore is IValueStoreFast fast)
            fast.Fill8ByteArray(valuesY.Length, valuesY, 5, 0);

          // Throws if the time axis isn't among the x-axis signals; the catch then stops the loop.
          captureSignal.XValues = dictionary[signal.TimeAxisSignal];
          captureSignal.YValues = valuesY;

          Signals.Add(captureSignal);
        }
      }
      catch
      {
      }
    }

    public MLStructure GetUserData(string componentName)
    {
      MLStructure componentData = null;
      if (this.userData != null)
      {
        foreach (MLArray field in this.userData.AllFields)
        {
          // The first case-sensitive match wins; a match that isn't a structure still yields null.
          if (field.Name.Equals(componentName))
          {
            componentData = field as MLStructure;
            break;
          }
        }
      }

      return componentData;
    }
  }
}
