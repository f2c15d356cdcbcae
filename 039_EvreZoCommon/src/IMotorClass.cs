using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Defines an IMotorClass
    /// </summary>
    [ReleasedInterface]
    [Obsolete]
    public interface IMotorClass
    {
        /// <summary>
        /// This type is obsolete. True when the motor comes from the database.
        /// </summary>
        bool IsFromDatabase { get; set; }
        bool IsInductionMotor { get; set; }
        string Manufacturer { get; }
        string Model { get; }
        string MotorImage { get; }
        String ToString();


        /// <summary>
        /// Every parameter of the motor. The lists below are subsets of it.
        /// </summary>
        List<IParameterClass> Parameters { get; }

        /// <summary>
        /// A collection of all parameters which are classed as the basic induction motor parameters.
        /// </summary>
        List<IParameterClass> BasicIMParameters { get; }

        /// <summary>
        /// A collection of all parameters which are classed as the advanced induction motor parameters.
        /// </summary>
        List<IParameterClass> AdvancedIMParameters { get;}

        /// <summary>
        /// A collection of all parameters which are classed as the basic permanent magnet parameters.
        /// </summary>
        List<IParameterClass> BasicPmacParameters { get; }

        /// <summary>
        /// A collection of all parameters which are classed as the advanced permanent magnet parameters.
        /// </summary>
        List<IParameterClass> AdvancedPmacParameters { get;}
    }
}
