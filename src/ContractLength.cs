/*
 * Contract durations of one to three days; the last three members are marked Obsolete, so
 * referencing them raises warnings.
 */
using System;

public enum ContractLength
{
    OneDay = 0,
    TwoDays = 1,
    ThreeDays = 2,
    [Obsolete("Remove after v1.1.2 roll out")]
    Day = 3,
    [Obsolete("Remove after v1.1.2 roll out")]
    Week = 4,
    [Obsolete("Remove after v1.1.2 roll out")]
    Month = 5,
}
