/*
 * Wraps one nested three-value enum; NotSet, listed first, equals 0 and is the type's default.
 */
namespace Monitoring.WinForms.FoundEventsControls
{
    public class FoundEventControls
    {
        #region Enums

        public enum InsViewDataTypeEnum
        {
            NotSet,
            Data,
            Subj
        }

        #endregion
    }
}
