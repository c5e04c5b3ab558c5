/*
 * Converts between OperateMode10 values and lowercase text codes in both directions.
 * GetCzdmFormOperateMode turns a mode into its code, and GetOperateModeForCzfs parses a code back
 * into a mode. Both switches list the same 22 codes, so each listed mode survives a round trip
 * unchanged. Unlisted input falls back to "未定义" or OperateMode10.none. A new mode must be added to
 * both switches, or it will map only one way.
 */
using System.Xml.Serialization;

namespace EvveNix
{
    /// <summary>
    /// Holds no fields and only static methods, so calls share no state and need no set order.
    /// </summary>
    public  class OperateMode
    {
        //获取用户操作类型
        public static string GetCzdmFormOperateMode(OperateMode10 opMode)
        {
            // Each case returns the member's name as lowercase text, e.g. OperateMode10.qt4 gives
            // "qt4". These strings must stay identical to the case labels in
            // GetOperateModeForCzfs, or parsing a code produced here yields none.
            switch (opMode)
            {
                case OperateMode10.add:
                    return "add";
                case OperateMode10.edit:
                    return "edit";
                case OperateMode10.delete:
                    return "delete";
                case OperateMode10.browse:
                    return "browse";
                case OperateMode10.export:
                    return "export";
                case OperateMode10.import:
                    return "import";
                case OperateMode10.audition:
                    return "audition";
                case OperateMode10.turndown:
                    return "turndown";
				case OperateMode10.batchauditing:
                    return "batchauditing";
                case OperateMode10.total:
					return "total";
				case OperateMode10.analysis:
                    return "analysis";
                case OperateMode10.statchart:
                    return "statchart";
                case OperateMode10.handle:
                    return "handle";
                case OperateMode10.subscribe:
                    return "subscribe";
                case OperateMode10.supervisor:
                    return "supervisor";
                case OperateMode10.build:
                    return "build";
                case OperateMode10.update:
                    return "update";
                case OperateMode10.init:
                    return "init";
                case OperateMode10.qt4:
                    return "qt4";
                case OperateMode10.qt5:
                    return "qt5";
                case OperateMode10.print:
                    return "print";
                case OperateMode10.permit:
                    return "permit";
            }
            // Reached for any value without a case, including OperateMode10.none and integers cast
            // to the enum that name no member. Callers get this fixed text, not an exception.
            return "未定义";

        }

        //获取连接传递的操作方式
        public static OperateMode10 GetOperateModeForCzfs(string czfs)
        {
            // Matching is exact and case-sensitive: "Edit" or "edit " match no case. A null czfs
            // also matches no case and ends at the fallback below.
            switch (czfs)
            {
                case "add":
                    return OperateMode10.add;
                case "edit":
                    return OperateMode10.edit;
                case "delete":
                    return OperateMode10.delete;
                case "browse":
                    return OperateMode10.browse;
                case "export":
                    return OperateMode10.export;
                case "import":
                    return OperateMode10.import;
                case "audition":
                    return OperateMode10.audition;
                case "turndown":
                    return OperateMode10.turndown;
				case "batchauditing":
                    return OperateMode10.batchauditing;
                case "total":
                    return OperateMode10.total;
                case "analysis":
                    return OperateMode10.analysis;
                case "statchart":
                    return OperateMode10.statchart;
                case "handle":
                    return OperateMode10.handle;
                case "subscribe":
                    return OperateMode10.subscribe;
                case "supervisor":
                    return OperateMode10.supervisor;
                case "build":
                    return OperateMode10.build;
                case "update":
                    return OperateMode10.update;
                case "init":
                    return OperateMode10.init;
                case "qt4":
                    return OperateMode10.qt4;
                case "qt5":
                    return OperateMode10.qt5;
                case "print":
                    return OperateMode10.print;
                case "permit":
                    return OperateMode10.permit;
            }
            // Returned for unknown, mis-cased or null input. Since none becomes "未定义" in
            // GetCzdmFormOperateMode, and that text matches no case here, it also comes back as
            // none.
            return OperateMode10.none;
        }

    }
}
