/*
 * Value type that pairs a thumbnail's image time with a buffered time span and a graph option.
 */
using System;

namespace Syraro.Tasks {

struct ThumbnailCxt {

public enum Option { 
    Unknown,
    Select,
    SelectAfter,
    SelectBefore,
    View,
    ViewAfter,
    ViewBefore
}
public DateTime ImageTime { get; set; }

public TimeSpan BufferedTime { get; set; }

public Option GraphOption { get; set; }

/// <summary>
/// Chaining this() zero-initialises the struct so its auto-properties can be assigned in the
/// constructor.
/// </summary>
public ThumbnailCxt(DateTime thumbTime, TimeSpan bufferedTime, Option graphOption) : this() {
    ImageTime = thumbTime;
    BufferedTime = bufferedTime;
    GraphOption = graphOption;
}

}
}
