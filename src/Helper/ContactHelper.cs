using System.Linq;

namespace ContactsImport.Helper
{
    public static class ContactHelper
    {
        /// <summary>
        /// Keeps a nickname already set; otherwise a Chinese name of three or more characters gives
        /// its last two, the given name, so "王小明" gives "小明". Other names leave it as it is.
        /// </summary>
        public static string ContactNickNameByNameCh(string nickName, string name)
        {
            if (!string.IsNullOrWhiteSpace(nickName) || name == null || name.Length < 3 || !name.All(c => c >= '\u4e00' && c <= '\u9fff'))
                return nickName;
            return name.Substring(name.Length - 2);
        }
    }
}
