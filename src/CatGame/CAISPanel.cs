/*
 * Validates a name and an identity number entered by the player, and on success records the player
 * as verified. Submit runs its checks one after another and stops at the first failure, sending a
 * ShowTips notification with a message and saving nothing. IsChina checks the name, and
 * CheckIDCard checks the number by picking the 18- or 15-character checker from its length. Submit
 * calls GetUserState only after the number has passed these checks, so the date parsing there sees
 * a layout that was already checked. After the age tip is sent, CAIS and the number are stored and
 * player data is saved before the panel closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CatGame
{
    /// <summary>
    /// 实名认证的面板
    /// </summary>
    public class CAISPanel : UIPanel
    {
        public InputField InputFieldName;
        public InputField InputFieldID;
        public GameObject btnSubmit;
        void Start()
        {
            AddClick(btnSubmit, Submit);
        }

        private void Submit(GameObject go, object arg1)
        {
            if (string.IsNullOrWhiteSpace(InputFieldName.text))
            {
                Notification notify = new Notification(FortuneEvent.ShowTips);
                notify.SetString("Tips", "名字错误！！！！！");
                notify.Send();
                return;
            }
            if (IsChina(InputFieldName.text) == false)
            {
                Notification notify = new Notification(FortuneEvent.ShowTips);
                notify.SetString("Tips", "中文名！！！！！");
                notify.Send();
                return;
            }
            // This check is reached only after IsChina has passed, so it rejects a name that is
            // one non-ASCII character long.
            if (IsChina(InputFieldName.text) && InputFieldName.text.Length < 2)
            {
                Notification notify = new Notification(FortuneEvent.ShowTips);
                notify.SetString("Tips", "你全名只有一个字？");
                notify.Send();
                return;
            }
            if (string.IsNullOrWhiteSpace(InputFieldID.text))
            {
                Notification notify = new Notification(FortuneEvent.ShowTips);
                notify.SetString("Tips", "身份证号码错误！！！！！");
                notify.Send();
                return;
            }
            // The number is already known to be non-blank here, so whether this branch is taken
            // depends on CheckIDCard.
            if (string.IsNullOrWhiteSpace(InputFieldID.text) || CheckIDCard(InputFieldID.text) == false)
            {
                Notification notify = new Notification(FortuneEvent.ShowTips);
                notify.SetString("Tips", "身份证号码错误！！！！！");
                notify.Send();
                return;
            }
            Notification notify2 = new Notification(FortuneEvent.ShowTips);
            notify2.SetString("Tips", GetUserState(InputFieldID.text));
            notify2.Send();

            // MainPanel.OnLoad reopens this panel while CAIS is not 1, so this value and the save
            // under the PlayerData key keep the panel from coming back.
            Game.instance.dataService.playerData.CAIS = 1;
            Game.instance.dataService.playerData.iDCardNo = InputFieldID.text;
            Utility.Save(Game.instance.dataService.playerData, "PlayerData");
            Close();
        }
        /// <summary>  
        /// 判断是否为中文汉字  
        /// </summary>  
        /// <param name="CString">字符串</param>  
        /// <returns>返回bool</returns>   
        public bool IsChina(string CString)
        {
            bool BoolValue = false;
            for (int i = 0; i < CString.Length; i++)
            {
                // Each character's code is compared with 128. Any character below 128 (a letter,
                // digit, space or other ASCII character) returns false at once, and any code of
                // 128 or higher counts as passing. An empty string skips the loop and returns
                // false.
                if (Convert.ToInt32(Convert.ToChar(CString.Substring(i, 1))) < Convert.ToInt32(Convert.ToChar(128)))
                {
                    return BoolValue = false;
                }
                else
                {
                    BoolValue = true;
                }
            }
            return BoolValue;
        }
        public bool CheckIDCard(string idNumber)
        {
            // The length alone picks the checker. Any other length, including an empty string,
            // returns false.
            if (idNumber.Length == 18)
            {
                return CheckIDCard18(idNumber);
            }
            else if (idNumber.Length == 15)
            {
                return CheckIDCard15(idNumber);
            }
            else
            {
                return false;
            }
        }

        private bool CheckIDCard18(string idNumber)
        {
            long n = 0;
            // The first 17 characters must parse as a long of at least 10^16, so the first digit
            // cannot be 0. The whole string must also parse once 'x' or 'X' is replaced by 0,
            // which lets the last character be a check letter.
            if (long.TryParse(idNumber.Remove(17), out n) == false
                || n < Math.Pow(10, 16) || long.TryParse(idNumber.Replace('x', '0').Replace('X', '0'), out n) == false)
            {
                return false;//数字验证  
            }
            string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
            // The first two characters must occur in the joined list of two-digit codes, which
            // IndexOf searches as a substring.
            if (address.IndexOf(idNumber.Remove(2)) == -1)
            {
                return false;//省份验证  
            }
            // Characters 6 to 13 hold the birth date as yyyyMMdd. Inserting at 6 and then at 4
            // turns 19900115 into 1990-01-15, and TryParse then rejects dates that cannot exist,
            // such as a 30th of February.
            string birth = idNumber.Substring(6, 8).Insert(6, "-").Insert(4, "-");
            DateTime Date;
            if (DateTime.TryParse(birth, out Date) == false)//生日验证  
            {
                return false;
            }
            string[] arrVarifyCode = ("1,0,x,9,8,7,6,5,4,3,2").Split(',');
            string[] Wi = "7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2".Split(',');
            char[] Ai = idNumber.Remove(17).ToCharArray();
            int sum = 0;
            // This forms the weighted sum of the first 17 digits. The remainder of the sum modulo
            // 11 picks the expected last character from arrVarifyCode; for example, a remainder of
            // 2 picks "x", and the input's last character is lowercased before the comparison, so
            // "X" also matches.
            for (int i = 0; i < 17; i++)
            {
                sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
            }
            int y = -1;
            Math.DivRem(sum, 11, out y);
            if (arrVarifyCode[y] != idNumber.Substring(17, 1).ToLower())
            {
                return false;//校验码验证  
            }
            return true;//符合GB11643-1999标准  
        }
        /// <summary>
        /// 判断是否未成年
        /// </summary>
        /// <param name="num">身份证号</param>
        /// <returns></returns>
        public string GetUserState(string num)
        {
            string str = "";
            // An empty number returns an empty string. For a length other than 18 or 15, dateSpan
            // keeps DateTime's default (year 1), so the result takes the adult branch.
            if (num != "")   //身份证号不为空
            {
                DateTime dateSpan = new DateTime();

                if (num.Length == 18)  //身份证18位
                {
                    dateSpan = DateTime.ParseExact(num.Substring(6, 8), "yyyyMMdd", null);
                }
                else if (num.Length == 15)      //15位
                {
                    // ParseExact with the current culture decides the century of the two-digit
                    // year.
                    dateSpan = DateTime.ParseExact(num.Substring(6, 6), "yyMMdd", null);
                }

                DateTime start = dateSpan;

                TimeSpan ts = DateTime.Now.Subtract(start);
                DateTime d3 = DateTime.Now;
                //计算年龄  大于18岁   为已成年
                if (d3.Year - start.Year > 18)
                {
                    str = "已成年，未纳入防沉迷系统";
                }
                //等于18岁 
                else if (d3.Year - start.Year == 18)
                {
                    if (d3.Month < start.Month)  //当前时间月份小于  未成年
                    {
                        str = "未成年，纳入防沉迷系统";
                    }
                    else if (d3.Month == start.Month)  //月相等  比较天数
                    {
                        if (d3.Day < start.Day)     //当前时间天数小于  未成年
                        {
                            str = "未成年，纳入防沉迷系统";
                        }
                        else      //当前时间天数大于等于 已成年
                        {
                            str = "已成年，未纳入防沉迷系统";
                        }
                    }
                    else               //月份大于 已成年
                    {
                        str = "已成年，未纳入防沉迷系统";
                    }
                }
                else     //小于18岁  未成年
                {
                    str = "未成年，纳入防沉迷系统";
                }
            }
            return str;
        }
        /// <summary>
        /// 第一代身份证验证(15位)
        /// </summary>
        private bool CheckIDCard15(string idNumber)
        {
            long n = 0;
            // A 15-character number must be all digits with a value of at least 10^14, so it has
            // no leading zero and no check letter. This path also computes no checksum.
            if (long.TryParse(idNumber, out n) == false || n < Math.Pow(10, 14))
            {
                return false;//数字验证
            }
            string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
            if (address.IndexOf(idNumber.Remove(2)) == -1)
            {
                return false;//省份验证
            }
            // Characters 6 to 11 are yyMMdd. Inserting at 4 and then at 2 turns 850115 into
            // 85-01-15, which TryParse reads with the current culture.
            string birth = idNumber.Substring(6, 6).Insert(4, "-").Insert(2, "-");
            DateTime Date;
            if (DateTime.TryParse(birth, out Date) == false)
            {
                return false;//生日验证
            }
            return true;
        }
    }
}
