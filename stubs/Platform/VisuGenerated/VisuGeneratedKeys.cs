// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public class VisuGeneratedKeys
    {
        public static string VM_Path_m_StaticType { get; set; }

        public static string TablePropertyName_RowHeight { get; set; }

        public static string VM_Path_m_iVisibleRows { get; set; }

        public static string VM_Path_m_StaticPosition_iHeight { get; set; }

        public static string TableColumnDefinition_MarkNode_ColumnTemplate { get; set; }

        public static string TablePropertyName_ShowColumnHeader { get; set; }

        public static string TableColumnDefinition_MarkNode_RowCount { get; set; }

        public static string TableColumnDefinition_MarkNode_ConfigurationDefault { get; set; }

        public static string TableColumnDefinition_MarkNode_AssignDest { get; set; }
    }
}
