using System;
using System.Collections.Generic;

namespace torneTec.ModelDesk.PlotManagerInterfaces
{
  /// <summary>What a trigger condition waits for: a time (limit) or a signal edge.</summary>
  public enum ConditionType
  {
    /// <summary>A time condition: start after / stop at a time limit; it has no signal of its own.</summary>
    Time = 0,
    TimeInterval = Time,
    TimeLimit = Time,
    TimeConditionType = Time,
    /// <summary>Not applicable: a time trigger from another component, without signal and edge.</summary>
    NA = Time,
    /// <summary>The trigger file's name for a time-limit condition (the condition's stop time limit).</summary>
    Stop = Time,
    /// <summary>A signal condition: an edge of a signal through a value, after a delay.</summary>
    Signal = 1,
    StartCondition = Signal,
    VariableConditionType = Signal,
    /// <summary>A signal edge from another component.</summary>
    Binary = Signal,
    /// <summary>The trigger file's name for a signal condition (the condition's start value).</summary>
    Start = Signal
  }
}
