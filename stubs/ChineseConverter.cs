// Stand-in for Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter, which
// NuGet here does not serve. It offers only what StringExtension calls and converts character by
// character through a table of common Simplified/Traditional pairs; other characters pass unchanged.
namespace Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter
{
    public enum ChineseConversionDirection
    {
        SimplifiedToTraditional,
        TraditionalToSimplified
    }

    public static class ChineseConverter
    {
        /// <summary>
        /// Pairs of one Simplified and one Traditional character.
        /// </summary>
        private const string Pairs =
            "国國发發会會们們来來时時说說过過这這为為学學对對动動还還后後经經长長开開个個问問门門书書" +
            "车車马馬鸟鳥鱼魚龙龍电電话話语語读讀写寫东東见見页頁风風飞飛华華汉漢爱愛认認识識让讓试試" +
            "请請谢謝体體万萬乐樂习習买買卖賣亲親优優传傳价價伟偉儿兒关關兴興刘劉则則刚剛别別办辦务務" +
            "劳勞区區医醫单單卫衛厂廠历歷县縣双雙变變号號听聽员員图圖圆圓场場坏壞块塊报報处處备備头頭" +
            "实實宝寶宁寧岁歲岛島师師帮幫广廣庆慶应應归歸当當总總战戰执執扩擴扫掃护護换換无無显顯机機" +
            "杂雜权權条條杨楊极極枪槍样樣桥橋检檢欢歡气氣汤湯没沒测測热熱灯燈点點产產画畫礼禮离離种種" +
            "称稱穷窮笔筆简簡类類红紅级級纪紀约約线線练練组組细細终終结結给給统統继繼绿綠网網罗羅职職" +
            "联聯节節苏蘇药藥虽雖补補装裝观觀规規视視觉覺计計记記许許论論设設证證评評该該误誤谁誰调調" +
            "谈談贵貴费費资資质質轻輕较較边邊达達运運进進远遠连連选選钟鐘钱錢铁鐵银銀错錯间間闻聞阳陽" +
            "阴陰际際陆陸险險随隨难難静靜韩韓顺順须須领領题題颜顏饭飯馆館验驗鲜鮮齐齊";

        private static readonly Dictionary<char, char> _toTraditional = new();
        private static readonly Dictionary<char, char> _toSimplified = new();

        static ChineseConverter()
        {
            for (int i = 0; i + 1 < Pairs.Length; i += 2)
            {
                _toTraditional[Pairs[i]] = Pairs[i + 1];
                _toSimplified[Pairs[i + 1]] = Pairs[i];
            }
        }

        public static string Convert(string text, ChineseConversionDirection direction)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var table = direction == ChineseConversionDirection.SimplifiedToTraditional ? _toTraditional : _toSimplified;
            var chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (table.TryGetValue(chars[i], out var converted)) chars[i] = converted;
            }
            return new string(chars);
        }
    }
}
