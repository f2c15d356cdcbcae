/*
 * Holds a visualization name together with the project handle and application guid used to look it
 * up. FromFBDecl takes both from where a function block declaration is stored.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.Composer
{
    class VisuRef
    {
        int m_nProj;
        Guid m_gdApp;
        String m_stVisuName;

        public VisuRef(int nProj, Guid gdApp, String stVisuName)
        {
            m_nProj = nProj;
            m_gdApp = gdApp;
            m_stVisuName = stVisuName;
        }

        public int ProjectHandle { get { return m_nProj; } }
        public Guid AppGuid { get { return m_gdApp; } }
        public String VisualObjectName { get { return m_stVisuName; } }


        public static VisuRef FromFBDecl(IDecl dclModuleFB, String stVisuName)
        {
            Handle handleDecl = dclModuleFB.Pos;
            int nProj = handleDecl.ProjectHandle;

            IMetaObjectStub mosModuleFB = OH.GetStub(nProj, handleDecl.ObjectGuid);

            // The parent guid of the declaration's object becomes the application guid.
            return new VisuRef(nProj, mosModuleFB.ParentObjectGuid, stVisuName);
        }
    }
}
