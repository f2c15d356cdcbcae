/*
 * One chart sample; Value is nullable, so a sample can exist at a TimeStamp without a value.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IChartDataObject
    {
        float? Value { get; set; }
        TimeSpan TimeStamp { get; set; }
    }
}
