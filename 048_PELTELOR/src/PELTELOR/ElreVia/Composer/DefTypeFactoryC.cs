/*
 * Returns the shared singleton for each definition type (identifier, bool flag, string, time and
 * general literal, instance path), so the same IDefType object comes back on every call.
 */
namespace PELTELOR.ElreVia.Composer
{
    public class DefTypeFactoryC: IDefTypeFactory
    {
        private static DefTypeFactoryC s_inst = new DefTypeFactoryC();
        public static DefTypeFactoryC Instance { get { return s_inst; } }
        
        // implementation of IDefTypeFactory

        public IDefType GetDefTypeId() { return DTId.Instance; }

        public IDefType GetDefTypeBoolFlag() { return DTBoolFlag.Instance; }

        public IDefType GetDefTypeStringLiteral() { return DTStringLit.Instance; }

        public IDefType GetDefTypeTimeLiteral() { return DTTime.Instance; }

        public IDefType GetDefTypeLiteral() { return DTLiteral.Instance; }

        public IDefType GetDefTypeInstancePath() { return DTVarPath.Instance; }
    }
}
