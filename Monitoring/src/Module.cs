/*
 * Names the four monitoring modules of the application and keeps the current one in static state
 * shared by the whole process. Assigning a different value to CurrentModule stores it and raises
 * ModuleChanged with the new value, so listeners can react to a module switch. The name members
 * map a module to a long display name or a short code. The current module starts as IR.
 */
namespace Monitoring
{
    public class Module
    {
        public enum ModuleType
        {
            DASHBOARD,
            IR,
            DPH,
            ZP
        }

        /// <summary>
        /// Listeners receive the newly selected module, not the previous one.
        /// </summary>
        public delegate void ModuleChangedHandler(ModuleType Type);

        public static event ModuleChangedHandler ModuleChanged;

        private static ModuleType CurrentModuleValue = ModuleType.IR;

        public static ModuleType CurrentModule
        {
            get { return CurrentModuleValue; }
            set {
                // Reassigning the module that is already current does nothing and raises no event.
                if (!CurrentModuleValue.Equals(value))
                {
                    CurrentModuleValue = value;
                    // The null check skips raising the event when nobody has subscribed.
                    if (ModuleChanged != null) ModuleChanged(value);
                }
            
            }
        }

        /// <summary>
        /// Reads the backing field directly, so it gives the same text as
        /// GetCurrentModuleName(CurrentModule).
        /// </summary>
        public static string CurrentModuleName
        {
            get
            {
                switch (CurrentModuleValue)
                {
                    case ModuleType.IR:
                        return "Monitoring insolvenčního rejstříku";

                    case ModuleType.DPH:
                        return "Monitoring nespolehlivých plátců DPH";

                    case ModuleType.ZP:
                        return "Monitoring dlužníků zdravotních pojišťoven";

                    case ModuleType.DASHBOARD:
                        return "Monitoring obchodních partnerů";
                    // Reached only for values outside the four named members, such as an integer
                    // cast to ModuleType.
                    default:
                        return "Modul nebyl zadán.";
                }


            }
        }

        public static string GetCurrentModuleName(ModuleType e)
        {
            switch (e)
            {
                case ModuleType.IR:
                    return "Monitoring insolvenčního rejstříku";

                case ModuleType.DPH:
                    return "Monitoring nespolehlivých plátců DPH";

                case ModuleType.ZP:
                    return "Monitoring dlužníků zdravotních pojišťoven";

                case ModuleType.DASHBOARD:
                    return "Monitoring obchodních partnerů";
                default:
                    return "Modul nebyl zadán.";
            }
        }

        public static string CurrentModuleNameShort
        {
            get
            {
                return GetCurrentModuleNameShort(CurrentModule);
            }
        }

        /// <summary>
        /// Short codes match the member names except DASHBOARD, which gives "MOP"; for example
        /// ModuleType.DPH gives "DPH".
        /// </summary>
        public static string GetCurrentModuleNameShort(ModuleType e)
        {
            switch (e)
            {
                case ModuleType.IR:
                    return "IR";

                case ModuleType.DPH:
                    return "DPH";

                case ModuleType.ZP:
                    return "ZP";

                case ModuleType.DASHBOARD:
                    return "MOP";
                default:
                    return "NULL";
            }
        }
    }
}
