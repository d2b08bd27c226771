using System;

namespace AI.ANPR.Tests
{
    /// <summary>
    /// Runs a static method in a new AppDomain, so it starts from fresh engine statics (no model
    /// loaded, no trial uses) and leaves this domain's alone. It hands back what it stores as
    /// "result".
    /// </summary>
    public static class Isolated
    {
        public static object Run(CrossAppDomainDelegate action)
        {
            AppDomain domain = AppDomain.CreateDomain("isolated", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(action);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
