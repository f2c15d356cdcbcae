/*
 * Generates the language model for an alarm group's value provider: a function block
 * __Alm_<group>_ValueProvider that implements AlarmManager.IValueProvider with a single method,
 * GetValue. GetValue switches on eWhichValue and then on uiID. It evaluates the alarm's observed
 * expression or latch variable into a numbered tempVar, copies at most iBufferSize bytes of it
 * into pbyBuffer and returns its __TYPEOF. The declaration and the implementation number the
 * tempVars separately, so both must visit alarms and latch variables in the same order.
 * Compiler-version flags choose between fixed LatchVar1/LatchVar2 branches and one numbered branch
 * per latch variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  internal sealed class ValueProviderGenerator : OriginalDataSourceTypeGenerator
  {
    const string METHOD_GET_VALUE = "GetValue";

    string _stLatchVarTypePragma;
    AlarmGroupObject _alarmGroupObject;
    AlarmEnumGenerator _alarmEnumGenerator;

    /// <summary>
    /// Cache for MethodGetValueImplementation. Once built it is reused, so later changes to the
    /// group's alarms are not picked up by this instance.
    /// </summary>
    string _stMethodGetValueImplementation;

    internal ValueProviderGenerator( AlarmGroupObject alarmGroupObject, AlarmEnumGenerator alarmEnumGenerator )
    {
      _alarmGroupObject = alarmGroupObject;
      _alarmEnumGenerator = alarmEnumGenerator;

      StringBuilder sb = new StringBuilder();
      // Braces are doubled so that they survive the later string.Format in AppendAssignments as
      // single braces.
      sb.Append("{{IF ");

      // One hastype condition per LATCHVAR_TYPES entry, joined with OR, each keeping the {0}
      // placeholder.
      for (int iLatchVarType = 0; iLatchVarType < LATCHVAR_TYPES.Length; iLatchVarType++)
      {
        if (0 < iLatchVarType)
        {
          sb.Append(" OR ");
        }

        sb.Append("(hastype (variable: {0}, ").Append(LATCHVAR_TYPES[iLatchVarType]).Append("))");
      }

      // When CompilerVersions.GE_V35_10 is set, STRING and WSTRING are accepted too, with FALSE as
      // an extra hastype argument.
      if (CompilerVersions.GE_V35_10)
      {
        sb.Append( " OR (hastype (variable: {0}, STRING, FALSE))" );
        sb.Append( " OR (hastype (variable: {0}, WSTRING, FALSE))" );
      }

      sb.Append("}}");
      _stLatchVarTypePragma = sb.ToString();
    }

    internal bool ContainsCode
    {
      get
      {
        // Reading this builds and caches the GetValue body if it has not been built yet.
        return !string.IsNullOrEmpty( MethodGetValueImplementation );
      }
    }

    internal string ValueProviderFbName
    {
      get
      {
        // Example: group Group1 gives __Alm_Group1_ValueProvider.
        return string.Format( "{0}{1}_ValueProvider", "__Alm_", _alarmGroupObject.MetaObject.Name );
      }
    }

    string ValueProviderFbDeclaration
    {
      get
      {
        return string.Format( "{{implicit on}}\r\n" +
                              "{0}\r\n" +
                              "{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IValueProvider\r\n" +
                              "{{implicit off}}\r\n" +
                              "", OriginalDataSourceTypeAttribute, _alarmGroupObject.MessageGuidPragma, ValueProviderFbName, "AlarmManager." );
      }
    }

    string ValueProviderFbImplementation
    {
      get
      {
        return string.Format( "{0};\n", _alarmGroupObject.MessageGuidPragma );
      }
    }

    /// <summary>
    /// Declares one tempVar for each non-empty LatchVariable1, then one for each non-empty
    /// LatchVariable2. This is the order in which AppendLatchVariable1_LT_V35_8 and
    /// AppendLatchVariable2_LT_V35_8 use up indices.
    /// </summary>
    void AddLatchVarTempVarDecl_LT_V35_8( IAlarm[] alarms, StringBuilder sb, ref int iTempVarIndex )
    {
      for ( int iAlarm = 0; iAlarm < alarms.Length; iAlarm++ )
      {
        if ( !string.IsNullOrEmpty( alarms[iAlarm].LatchVariable1 ) )
        {
          sb.AppendLine( string.Format( "\ttempVar{0} : __LAZY;", iTempVarIndex ) );
          iTempVarIndex++;
        }
      }

      for ( int iAlarm = 0; iAlarm < alarms.Length; iAlarm++ )
      {
        if ( !string.IsNullOrEmpty( alarms[iAlarm].LatchVariable2 ) )
        {
          sb.AppendLine( string.Format( "\ttempVar{0} : __LAZY;", iTempVarIndex ) );
          iTempVarIndex++;
        }
      }
    }

    string MethodGetValueDeclaration
    {
      get
      {
        string stTempVarDeclaration = string.Empty;

        IAlarm[] alarms = _alarmGroupObject.Alarms;

        if ( alarms != null )
        {
          StringBuilder sb = new StringBuilder();

          // Observed Expressions
          int iTempVarIndex = 0;
          // Observed expressions take the first indices, one per alarm whose observation is an
          // IExpressionObservation, because AppendObservedExpressions runs first in the body.
          for ( int iAlarm = 0; iAlarm < alarms.Length; iAlarm++ )
          {
            if ( alarms[iAlarm].ObservationType is IExpressionObservation )
            {
              sb.AppendLine( string.Format( "\ttempVar{0} : __LAZY;", iTempVarIndex ) );
              iTempVarIndex++;
            }
          }

          // Mirrors the version check in MethodGetValueImplementation, which picks the
          // latch-variable generator the same way.
          if ( CompilerVersions.GE_V35_8 )
          {
            if ( 0 < alarms.Length )
            {
              int iLatchVariableCountMax = 2;

              // The first alarm sets the bound. If it is not an IAlarm3, LatchVariable1 and
              // LatchVariable2 are declared through the legacy helper and the bound stays 2.
              // Otherwise its CountLatchVariables is used.
              IAlarm3 alarm3 = alarms[0] as IAlarm3;
              if ( null == alarm3 )
              {
                AddLatchVarTempVarDecl_LT_V35_8( alarms, sb, ref iTempVarIndex );
              }
              else
              {
                iLatchVariableCountMax = alarm3.CountLatchVariables;
              }

              // Latch index in the outer loop and alarms in the inner loop, the same nesting as
              // AppendLatchVariables_GE_V35_8. Only IAlarm3 alarms are counted here.
              for ( int iLatchVariableCount = 1; iLatchVariableCount <= iLatchVariableCountMax; iLatchVariableCount++ )
              {
                for ( int iAlarm = 0; iAlarm < alarms.Length; iAlarm++ )
                {
                  alarm3 = alarms[iAlarm] as IAlarm3;
                  if (null != alarm3)
                  {
                    string stExpression = alarm3.GetLatchVariable(iLatchVariableCount);
                    if (!string.IsNullOrEmpty( stExpression) )
                    {
                      sb.AppendLine( string.Format( "\ttempVar{0} : __LAZY;", iTempVarIndex ) );
                      iTempVarIndex++;
                    }
                  }
                }
              }
            }
          }
          else
          {
            AddLatchVarTempVarDecl_LT_V35_8( alarms, sb, ref iTempVarIndex );
          }

          stTempVarDeclaration = sb.ToString();
        }


        // {2}{4} becomes AlarmManager.ALARM_ID for uiID. The collected tempVar lines go after
        // iSize, and an empty collection leaves only a tab there.
        return string.Format( "{0}"+
                              "METHOD {1} : __SYSTEM.TYPE_CLASS\r\n" +
                              "VAR_INPUT\r\n" +
                              "\tuiID\t: {2}{4};\r\n" +
                              "\teWhichValue : {2}ConfigurableExpression;\r\n" +
                              "\tpbyBuffer\t: POINTER TO BYTE;\r\n" +
                              "\tiBufferSize\t: INT;\r\n" +
                              "END_VAR\r\n" +
                              "VAR\r\n" +
                              "\tiSize : INT;\r\n" +
                              "\t{3}\r\n" +
                              "END_VAR\r\n" +
                              "", _alarmGroupObject.MessageGuidPragma, METHOD_GET_VALUE, "AlarmManager.", stTempVarDeclaration,
                              "ALARM_ID" );
      }
    }

    string MethodGetValueImplementation
    {
      get
      {
        if ( null == _stMethodGetValueImplementation )
        {
          StringBuilder sb = new StringBuilder();

          var ecalc = new EditorPositionCalculator();

          var alarms = _alarmGroupObject.Alarms;

          if (CompilerVersions.GE_V35_5)
          {
            sb.AppendLine(_alarmGroupObject.MessageGuidPragma);
          }

          int iTempVarIndex = 0;
          // Default result: when no branch matches eWhichValue or uiID, GetValue returns TYPE_NONE
          // and pbyBuffer is left untouched.
          sb.AppendLine( string.Format( "{0} := __SYSTEM.TYPE_CLASS.TYPE_NONE;", METHOD_GET_VALUE ) );

          sb.AppendLine( "CASE eWhichValue OF" );

          // Observed expressions must come first so their tempVar indices match
          // MethodGetValueDeclaration.
          AppendObservedExpressions( alarms, ecalc, ref iTempVarIndex, sb );

          if ( CompilerVersions.GE_V35_8 )
          {
            AppendLatchVariables_GE_V35_8( alarms, ecalc, ref iTempVarIndex, sb );
          }
          else
          {
            // LatchVar1 before LatchVar2, the same order as AddLatchVarTempVarDecl_LT_V35_8.
            AppendLatchVariable1_LT_V35_8( alarms, ecalc, ref iTempVarIndex, sb );
            AppendLatchVariable2_LT_V35_8( alarms, ecalc, ref iTempVarIndex, sb );
          }

          sb.AppendLine("END_CASE");

          _stMethodGetValueImplementation = sb.ToString();
        }
        return _stMethodGetValueImplementation;
      }
    }

    void AppendObservedExpressions( IAlarm[] alarms, IEditorPositionCalculator editorPositionCalculator, ref int iTempVarIndex, StringBuilder sb )
    {
      if ( null != alarms )
      {
        // Outer branch label for eWhichValue. The alarm-specific branches follow inside a nested
        // CASE on uiID.
        sb.AppendLine( string.Format( "{0}ConfigurableExpression.ObservedExpression:", "AlarmManager." ) );

        string stEnumName = _alarmEnumGenerator.EnumName;

        sb.AppendLine( "CASE uiID OF" );
        for (int iAlarm = 0; iAlarm < alarms.Length; iAlarm++)
        {
          // 0 means no matching editor position. Observation types missing from the switch below
          // keep 0, and that alarm is skipped.
          EditorPosition editorPosition = 0;

          IExpressionObservation observation = alarms[iAlarm].ObservationType as IExpressionObservation;
          if (null != observation)
          {
            switch (observation.Type)
            {
              case ObservationType.AndOfBinary:
                editorPosition = EditorPositions.Unnamed.WhenObservedExpressionIsUsed_Exists;
                break;
              case ObservationType.AndOfIntegral:
                editorPosition = EditorPositions.Unnamed.WhenObservedExpressionIsUsed_Greater;
                break;
              case ObservationType.GreaterThanOrEqualOfIntegral:
                editorPosition = EditorPositions.Unnamed.WhenObservedExpressionIsUsed_GreaterOrEqual;
                break;
              case ObservationType.EqualOfIntegral:
                editorPosition = EditorPositions.Unnamed.WhenObservedExpressionIsUsed_Equal;
                break;
              case ObservationType.LessThanOrEqualOfIntegral:
                editorPosition = EditorPositions.Unnamed.WhenObservedExpressionIsUsed_LessOrEqual;
                break;
              case ObservationType.LessThanOfIntegral:
                editorPosition = EditorPositions.Unnamed.WhenObservedExpressionIsUsed_Less;
                break;
            }

            // Only alarms with a known observation type and a non-empty expression get a branch
            // and use up a tempVar index.
            if (0 != editorPosition)
            {
              if (!string.IsNullOrEmpty(observation.Expression))
              {
                AppendAssignments( alarms[iAlarm], observation.Expression, stEnumName, AlarmProperty.Expression,
                                   editorPositionCalculator, editorPosition, ref iTempVarIndex, sb, null );
              }
            }
          }
        }
        sb.AppendLine( "END_CASE;" );
      }
    }

    void AppendLatchVariable1_LT_V35_8( IAlarm[] alarms, IEditorPositionCalculator editorPositionCalculator, ref int iTempVarIndex, StringBuilder sb )
    {
      if (null != alarms)
      {
        sb.AppendLine( string.Format( "{0}ConfigurableExpression.LatchVar1:", "AlarmManager." ) );

        string stEnumName = _alarmEnumGenerator.EnumName;

        sb.AppendLine( "CASE uiID OF" );
        for ( int i = 0; i < alarms.Length; i++)
        {
          if ( !string.IsNullOrEmpty( alarms[i].LatchVariable1 ) )
          {
            AppendAssignments( alarms[i], alarms[i].LatchVariable1, stEnumName, AlarmProperty.LatchVar1, editorPositionCalculator,
                               0, ref iTempVarIndex, sb, _stLatchVarTypePragma );
          }
        }
        sb.AppendLine( "END_CASE;" );
      }
    }

    void AppendLatchVariable2_LT_V35_8( IAlarm[] alarms, IEditorPositionCalculator editorPositionCalculator, ref int iTempVarIndex, StringBuilder sb )
    {
      if ( null != alarms )
      {
        sb.AppendLine( string.Format( "{0}ConfigurableExpression.LatchVar2:", "AlarmManager." ) );

        string stEnumName = _alarmEnumGenerator.EnumName;

        sb.AppendLine( "CASE uiID OF" );
        for ( int i = 0; i < alarms.Length; i++)
        {
          if ( !string.IsNullOrEmpty( alarms[i].LatchVariable2 ) )
          {
            AppendAssignments( alarms[i], alarms[i].LatchVariable2, stEnumName, AlarmProperty.LatchVar2,
                               editorPositionCalculator, 0, ref iTempVarIndex, sb, _stLatchVarTypePragma );
          }
        }
        sb.AppendLine( "END_CASE;" );
      }
    }

    void AppendLatchVariables_GE_V35_8( IAlarm[] alarms, IEditorPositionCalculator editorPositionCalculator, ref int iTempVarIndex, StringBuilder sb )
    {
      // With a null or empty alarm array, no latch branches are written at all.
      if ( null != alarms && 0 != alarms.Length)
      {
        // Utils.GetCountLatchVariables sets how many numbered branches are written.
        int iCountLatchVariables = Utils.GetCountLatchVariables(alarms);
        
        for (int iLatchVariable = 1; iLatchVariable <= iCountLatchVariables; iLatchVariable++)
        {
          // Branch labels are plain integers, e.g. 3:, not ConfigurableExpression member names.
          sb.AppendLine( iLatchVariable + ":" );

          string stEnumName = _alarmEnumGenerator.EnumName;

          sb.AppendLine( "CASE uiID OF" );
          for (int iAlarm = 0; iAlarm < alarms.Length; iAlarm++)
          {
            IAlarm3 alarm3 = alarms[iAlarm] as IAlarm3;
            // Alarms without IAlarm3 can fill only branches 1 and 2, from LatchVariable1 and
            // LatchVariable2.
            if ( null == alarm3 )
            {
              if (1 == iLatchVariable && !string.IsNullOrEmpty( alarms[iAlarm].LatchVariable1 ))
              {
                AppendAssignments( alarms[iAlarm], alarms[iAlarm].LatchVariable1, stEnumName, AlarmProperty.LatchVar1,
                                   editorPositionCalculator, 0, ref iTempVarIndex, sb, _stLatchVarTypePragma );
              }
              else if (2 == iLatchVariable && !string.IsNullOrEmpty( alarms[iAlarm].LatchVariable2 ))
              {
                AppendAssignments( alarms[iAlarm], alarms[iAlarm].LatchVariable2, stEnumName, AlarmProperty.LatchVar2,
                                   editorPositionCalculator, 0, ref iTempVarIndex, sb, _stLatchVarTypePragma );
              }
            }
            else
            {
              string stExpression = alarm3.GetLatchVariable( iLatchVariable );
              if ( !string.IsNullOrEmpty( stExpression ) )
              {
                AlarmProperty alarmProperty = (AlarmProperty)0;
                switch ( iLatchVariable )
                {
                  case 1:
                    alarmProperty = AlarmProperty.LatchVar1;
                    break;
                  case 2:
                    alarmProperty = AlarmProperty.LatchVar2;
                    break;
                  default:
                    // Indices above 2 map onto the members that follow LatchVar3; for example, 5
                    // gives LatchVar3 + 2.
                    alarmProperty = (AlarmProperty)( AlarmProperty.LatchVar3 + iLatchVariable - 3 );
                    break;
                }
                AppendAssignments( alarms[iAlarm], stExpression, stEnumName, alarmProperty, editorPositionCalculator,
                                   0, ref iTempVarIndex, sb, _stLatchVarTypePragma );
              }
            }
          }
          sb.AppendLine("END_CASE;");
        }
      }
    }

    /// <summary>
    /// Writes one uiID branch: the enum member label, the tempVar assignment, the bounded copy into
    /// pbyBuffer and the type result. When stTypePragma is given, the copy and the type result are
    /// guarded by it.
    /// </summary>
    void AppendAssignments( IAlarm alarm, string stExpression, string stEnumName, AlarmProperty column, IEditorPositionCalculator editorPositionCalculator,
                            EditorPosition editorPosition, ref int iTempVarIndex, StringBuilder sb, string stTypePragma )
    {
      // Example: enum E and member name A1 give the label E.A1 : .
      sb.AppendLine( string.Format( "{0}.{1} : ", stEnumName, _alarmEnumGenerator.GetEnumMemberName( alarm.ID ) ) );

      var alarmProperty = APEnvironment.AlarmTableColumns.GetColumnIndex(column);

      // The cell position is built from the hash of the alarm ID and the column index as a byte,
      // so compile errors point at that alarm's table cell. It is OR-ed with the
      // observation-specific position, which is 0 for latch variables.
      EditorPosition editorPositionExpression = editorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmTableCell,
                                                                                                  alarm.ID.GetHashCode(),
                                                                                                  (byte)alarmProperty);
      string stErrorPositionPragma = Utils.GetErrorPositionPragma( editorPosition | editorPositionExpression );

      string stTempVarIndex = string.Format( "tempVar{0}", iTempVarIndex );

      sb.AppendLine( string.Format( "\t{0} := {1}{2};", stTempVarIndex, stErrorPositionPragma, stExpression ) );

      string stSizeof = string.Format( "SIZEOF({0}{1})", stErrorPositionPragma, stExpression );
      // With CompilerVersions.GE_V35_9 the SIZEOF result goes through UINT_TO_INT before MIN with
      // the INT iBufferSize.
      if ( CompilerVersions.GE_V35_9 )
      {
        stSizeof = string.Format( "UINT_TO_INT({0})", stSizeof );
      }
      // The copy is capped at iBufferSize; for example, an 8-byte LREAL into a 4-byte buffer
      // copies only 4 bytes.
      sb.AppendLine( string.Format( "\tiSize := MIN(iBufferSize, {0});", stSizeof ) );
      sb.AppendLine( string.Format( "\t{0}SysMem.SysMemCpy(pbyBuffer, ADR(tempVar{1}), INT_TO_UDINT(iSize));", "AlarmManager.", iTempVarIndex ) );

      if (!string.IsNullOrEmpty(stTypePragma))
      {
        // The template's {0} is filled with the current tempVar name, so the check and the
        // assignment refer to the same variable.
        sb.AppendLine(string.Format(stTypePragma, stTempVarIndex));
      }
      sb.AppendLine( string.Format( "\tGetValue := __TYPEOF({0}{1});", stErrorPositionPragma, stExpression ) );

      // Incremented after all uses, so the next branch takes the next declared tempVar.
      iTempVarIndex++;

      if ( !string.IsNullOrEmpty( stTypePragma ) )
      {
        sb.AppendLine( "{ELSE}" );
        sb.Append( _alarmGroupObject.MessageGuidPragma );
        sb.AppendLine( stErrorPositionPragma );
        sb.AppendLine( Utils.GetCompileErrorPragma( string.Format( Strings.InvalidLatchVarType_Error, stExpression ) ) );
        sb.AppendLine( "{END_IF}" );
      }
    }

    internal string GenerateCode( List<List<string>> codeTables )
    {
      // This check also builds and caches the body.
      if ( string.IsNullOrEmpty( MethodGetValueImplementation ) )
      {
        return string.Empty;
      }

      StringWriter sw = null;
      XmlTextWriter xmlWriter = null;

      try
      {
        sw = new StringWriter();

        xmlWriter = new XmlTextWriter( sw );
        xmlWriter.WriteStartElement( "pou" );
        xmlWriter.WriteAttributeString( "id", _alarmGroupObject.LanguageModelData.ValueProviderGuid.ToString() );
        xmlWriter.WriteAttributeString( "name", ValueProviderFbName );

        xmlWriter.WriteStartElement( "interface" );
        // These two are written with WriteString, so XML special characters are escaped, while the
        // declaration below is written raw.
        xmlWriter.WriteString( DataSourceHiddenItemAttribute );
        xmlWriter.WriteString( Utils.AttributeNoPrecompileChecks );
        xmlWriter.WriteRaw( ValueProviderFbDeclaration );
        xmlWriter.WriteEndElement();       // interface

        xmlWriter.WriteStartElement( "body" );
        xmlWriter.WriteRaw( ValueProviderFbImplementation );
        xmlWriter.WriteEndElement();       // body

        xmlWriter.WriteEndElement();       // pou



        xmlWriter.WriteStartElement( "method" );
        xmlWriter.WriteAttributeString( "id", _alarmGroupObject.LanguageModelData.MethodGetValueGuid.ToString() );
        xmlWriter.WriteAttributeString( "pou-id", _alarmGroupObject.LanguageModelData.ValueProviderGuid.ToString() );
        xmlWriter.WriteAttributeString( "name", METHOD_GET_VALUE );

        xmlWriter.WriteStartElement( "interface" );
        xmlWriter.WriteRaw( MethodGetValueDeclaration );
        xmlWriter.WriteEndElement();       // interface

        // The body goes through Utils.AddMethodImplementation with codeTables rather than as a
        // plain body element.
        Utils.AddMethodImplementation( MethodGetValueImplementation, xmlWriter, codeTables );

        xmlWriter.WriteEndElement();       // method
      }
      finally
      {
        if ( xmlWriter != null )
        {
          xmlWriter.Close();
        }

        if ( sw != null )
        {
          sw.Close();
        }
      }

      return sw.ToString();
    }

    static readonly string[] LATCHVAR_TYPES = new string[] { "LREAL", "REAL", "LINT", "DINT", "INT", "SINT",
                                                              "ULINT", "UDINT", "UINT", "USINT", "TIME",
                                                              "LWORD", "DWORD", "WORD", "BYTE", "BOOL",
                                                              "DATE_AND_TIME", "DATE", "TIME_OF_DAY" };
  }
}
