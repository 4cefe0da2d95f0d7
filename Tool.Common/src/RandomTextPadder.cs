/*
 * Inserts noise into the text nodes of an HTML string, after characters spaced at random gaps. The
 * noise is either the pinyin mapped to a character or a run of random noise characters. The
 * constructor decides which kinds are on and loads the pinyin map or the noise set only for those
 * kinds. InjectNoise extracts the texts and walks each one using gap lengths from Len. AppendChar
 * emits each chosen character with its noise, and the results are written back between two fixed
 * strings.
 */
using DwrUtility;
using DwrUtility.Randoms;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tool.Models;
namespace Tool.Common
{
    internal class RandomTextPadder
    {
        internal RandomTextPadder(InjectionSettings m)
        {
            // Noise can only appear when at least one kind is switched on; with both off, Len
            // returns int.MaxValue and every text passes through unchanged.
            Enabled = m.Pin || m.Char;
            Settings = m.Clone();
            //前闭后闭
            this.Settings.P2 += 1;
            this.Settings.C2 += 1;
            this.Settings.C4 += 1;
            //拼音干扰符
            if (m.Pin) this.PinyinMap = ReplacementLoader.LoadPinyin(GlobalState.D5);
            //字符干扰
            if (m.Char) this.NoiseChars = DefaultNoiseChars();
        }
        //干扰符是否有效果
        public bool Enabled { get; set; } = false;
        //干扰符模型
        private InjectionSettings Settings { get; set; }
        //干扰拼音
        private Dictionary<string, string> PinyinMap { get; set; }
        //干扰字符
        private List<string> NoiseChars { get; set; }
        //随机干扰符长度
        internal int Len(out int index)
        {
            // index -1 means no kind is enabled, 0 means pinyin and 1 means noise characters;
            // AppendChar branches on the same values.
            int i = -1;
            if (Settings.Pin && Settings.Char)
            {
                // With both kinds on, the kind is drawn again for every gap, so one text can mix
                // pinyin and character noise.
                i = RandomHelper.New(0, 2);
            }
            else if (Settings.Pin)
            {
                i = 0;
            }
            else if (Settings.Char)
            {
                i = 1;
            }
            index = i;
            if (i == 0) return RandomHelper.New(this.Settings.P1, this.Settings.P2);
            else if (i == 1) return RandomHelper.New(this.Settings.C1, this.Settings.C2);
            else return int.MaxValue;
        }
        //随机干扰符字符串
        internal string CreateNoise()
        {
            // Length of the noise run, drawn from the inclusive range C3..C4.
            int l = RandomHelper.New(this.Settings.C3, this.Settings.C4); //随机字符串的容纳长度
            StringBuilder sb = new StringBuilder();
            for (int j = 0; j < l; j++)
            {
                // With Ct set, every noise character is U+0000 instead of one drawn from
                // NoiseChars.
                if (Settings.Ct)
                {
                    sb.Append("\u0000");
                    continue;
                }
                int r = RandomHelper.New(0, NoiseChars.Count);
                sb.Append(NoiseChars[r]);
            }
            return sb.ToString();
        }
        //干扰符集合
        internal static List<string> DefaultNoiseChars()
        {
            // Takes the byte values 1–8 and 14–27 in that order; each is a single byte below 128,
            // so UTF-8 decodes it to exactly one char, returned as a one-character string.
            return Encoding.UTF8.GetString((Enumerable.Range(1, 8).Union(Enumerable.Range(14, 14))).Select(p => (byte)p).ToArray()).Select(p => p.ToString()).ToList();
        }
        //加入干扰符
        internal string InjectNoise(string s)
        {
            var im = HtmlTextProcessor.ExtractTexts(ref s, out var mp);
            foreach (var mz in im)
            {
                // l is the index of the first character that gets noise, and idx says which kind
                // it gets; a text shorter than l is copied unchanged.
                var l = Len(out var idx);
                if (mz.OriginalText.Length < l) mz.TranText = mz.OriginalText;
                else
                {
                    var sv = new List<char>();
                    for (int i = 0; i < mz.OriginalText.Length; i++)
                    {
                        char c = mz.OriginalText[i];
                        // Example: with l = 3 and a next gap of 2, "abcdefg" keeps a, b and c,
                        // adds noise after d, keeps e, then adds noise after f, since l becomes 3
                        // + 2 = 5.
                        if (i == l)
                        {
                            AppendChar(ref sv, c, idx);
                            var x = Len(out idx);
                            // The next gap is counted from the current character; a gap of 0 sets
                            // l to i, which the rising index never meets again, so the rest of the
                            // text is copied as is.
                            l = i + x;
                        }
                        else
                        {
                            sv.Add(c);
                        }
                    }
                    mz.TranText = string.Join("", sv);
                }
            }
            HtmlTextProcessor.ReplaceTexts(ref s, im, mp, m => ResourceText.CachedText09 + m.TranText + ResourceText.CachedText10);
            return s;
        }
        internal void AppendChar(ref List<char> cs, char c, int index)
        {
            if (index == 0)
            {
                // A mapped character is replaced by its pinyin rather than followed by it; an
                // unmapped one is kept and followed by a space.
                if (PinyinMap.TryGetValue(c.ToString(), out var py)) cs.AddRange(py.ToCharArray());
                else { cs.Add(c); cs.Add(' '); }
            }
            else if (index == 1)
            {
                cs.Add(c);
                // index 1 only occurs when Char is enabled, which is also the only case in which
                // the constructor filled NoiseChars.
                cs.AddRange(CreateNoise().ToArray());
            }
            else cs.Add(c);
        }
    }
}
