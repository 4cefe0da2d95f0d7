/*
 * Stores and retrieves a registration code. AddReg decrypts an incoming key, checks that its token
 * Id matches SaveLocation.Dei, and stores the code. The code is DES-encrypted with a key taken
 * from the MD5 of a random seed, and the seed is stored beside the ciphertext. GetRegCode rebuilds
 * a key from the stored seed and decrypts.
 */
using DwrUtility;
using System;
using System.Linq;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;

namespace Tool.Handler
{
    internal class RegistrationService
    {
        static readonly KaMiDa Da = new KaMiDa();
        /// <summary>
        /// The key is a substring of SaveLocation.Dei, starting at IndexConstants.R with length
        /// IndexConstants.R.
        /// </summary>
        private static string EnKey
        {
            get
            {
                return SaveLocation.Dei.Substring(IndexConstants.R, IndexConstants.R);
            }
        }

        private static void AddRegCode(string code)
        {
            var temp = Xf.Ge.Split('|').Select(int.Parse).ToArray();
            var temp2 = Xf.Id.Split('|').Select(int.Parse).ToArray();
            // Random.Next excludes its upper bound, so the seed falls in [temp2[P], temp2[E]).
            string se = new Random().Next(temp2[IndexConstants.P], temp2[IndexConstants.E]).ToString();
            var key = se.ToMd5().Substring(temp[IndexConstants.O], temp[IndexConstants.P]);
            RegCodeRecord r = new RegCodeRecord
            {
                S = se,
                K = EncryptionHelper.EncryptDes(code, key)
            };
            Da.AddKaMi(r.K, r.S);
        }

        /// <summary>
        /// Returns false for a token that does not parse, a mismatched Id, or any exception during
        /// decryption, parsing or storage.
        /// </summary>
        public bool AddReg(string key)
        {
            try
            {
                string code = EncryptionHelper.DecryptDes(key, EnKey);
                var re = TokenService.GetModel<Tkm>(code);
                if (re == null || re.Id != SaveLocation.Dei) return false;
                AddRegCode(code);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when nothing is stored or when decryption fails. The key comes from the
        /// stored seed S through MD5 and a substring whose bounds are read from Xf.Ge.
        /// </summary>
        internal string GetRegCode()
        {
            var res = Da.GetKaMi();
            if (res == null) return null;
            var temp = Xf.Ge.Split('|').Select(int.Parse).ToArray();
            var key = res.S.ToMd5().Substring(temp[IndexConstants.O], temp[IndexConstants.T]);
            try
            {
                return EncryptionHelper.DecryptDes(res.K, key);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
