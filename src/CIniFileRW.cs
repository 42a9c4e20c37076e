using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace PrivaTor
{
    class CIniFileRW
    {
        /*--------------------Ini 檔方法-------------------*/

        /// <summary>
        /// Section 是 新增的段落名稱[section]，
        /// Key 是 此段落區域的值("Key" = value)
        /// Value 是 等號右邊的值
        /// </summary>
        /// <param name="Section">欲新增之段落名稱[Section]</param>
        /// <param name="Key">此段落區域的值("Key" = value)</param>
        /// <param name="Value">等號右邊的值</param>
        /// <returns></returns>

        //-----WritePrivateProfileString-----
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]//返回取得字串緩衝區的長度
        private static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);


        /// <summary>
        /// ReadIniData 讀取 Ini 檔內的資料，需傳入四個參數 
        /// Section 是段落名稱[section]，
        /// Key 是此段落區域的值("Key" = value)
        /// NoText 是找無資料時回傳的String
        /// iniFilePath 為 Ini 檔的完整路徑
        /// </summary>
        public static string ReadIniData(string Section, string Key, string NoText, string iniFilePath)
        {
            // A missing file returns NoText, as a missing key does.
            if (System.IO.File.Exists(iniFilePath))
            {
                StringBuilder temp = new StringBuilder(1024);
                // The buffer is 1024 characters, so longer values come back truncated.
                GetPrivateProfileString(Section, Key, NoText, temp, 1024, iniFilePath);
                return (temp.ToString());
            }
            else
            {
                return NoText;
            }

        }
        /// <summary>
        /// WriteIni 寫 Ini 檔資料 
        /// Section 是 新增的段落名稱[section]，
        /// Key 是 此段落區域的值("Key" = value)
        /// Value 是 等號右邊的值 
        /// Ini 檔的完整路徑
        /// </summary>
        public static bool WriteIniData(string Section, string Key, string Value, string iniFilePath)
        {

            if (!System.IO.File.Exists(iniFilePath))
            {
                // The file is created and closed first so that WritePrivateProfileString always
                // writes to an existing file.
                FileStream fs = File.Create(iniFilePath);
                fs.Close();
            }
            long OpStation = WritePrivateProfileString(Section, Key, Value, iniFilePath);

            // A zero return from the API means the write failed.
            if (OpStation == 0)
            {

                return false;

            }
            else
            {
                return true;
            }

        }

    }
}
