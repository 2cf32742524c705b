/*
 * Static facade that holds one shared LycheeShareUserAnalyze instance, created in the static
 * constructor, and passes each call straight to it.
 */
using Newtonsoft.Json;

namespace Velsatec.Application.Service.Common.UserAnalyze
{
    public static class UserAnalyzeService
    {
        /// <summary>
        /// The public setter lets callers replace the instance; each method below uses whichever
        /// instance is current, and a null value makes them throw.
        /// </summary>
        public static LycheeShareUserAnalyze LycheeShareUserAnalyze { get; set; }

        static UserAnalyzeService()
        {
            LycheeShareUserAnalyze = new LycheeShareUserAnalyze();
        }

        public static void Save()
        {
            LycheeShareUserAnalyze.Save();
        }

        public static void PostCacheData()
        {
            LycheeShareUserAnalyze.PostCacheData();
        }

        /// <summary>
        /// 在任何终端发送数据
        /// </summary>
        public static void PostFixedData()
        {
            LycheeShareUserAnalyze.PostFixedData();
        }
    }
}
