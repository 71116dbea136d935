using System.Collections.Generic;

namespace SylaRiaFramework
{
    public class SystemManager
    {
        public static readonly SystemManager instance = new SystemManager();

        /// <summary>
        /// Values passed between views, e.g. selectNum and charaEvo for CharaPopupView.
        /// </summary>
        public Dictionary<string, object> bind = new Dictionary<string, object>();
    }
}
