/*
 * Identifies a credential by its encoded card number plus facility code, with ID and Name kept
 * only for display. Equality and hashing use just those two numbers, both in the class and in the
 * nested comparer. So two codes with different names or IDs still match in sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalleLin.ReportCommon.Models
{
    public class CredentialCode
    {
        public CredentialCode() { }

        public CredentialCode(long encodedCardNumber, short facilityCode) : this()
        {
            EncodedCardNum = encodedCardNumber;
            FacilityCode = facilityCode;
        }

        public int ID { get; set; }
        public string Name { get; set; }

        public long EncodedCardNum { get; set; }
        public short FacilityCode { get; set; }
        public override string ToString()
        {
            // A zero facility code is left out: Name "Main", FacilityCode 12 and card 3456 give
            // "Main (12-3456)", while FacilityCode 0 gives "Main (3456)".
            var facilityCode = FacilityCode == 0 ? string.Empty : FacilityCode + "-";
            return $"{Name} ({facilityCode}{EncodedCardNum})";
        }

        /// <summary>
        /// Same layout, but led by ID with no space; for example, ID 7 gives "7(12-3456)".
        /// </summary>
        public string ToStringWithCardFormatID() 
        {
            var facilityCode = FacilityCode == 0 ? string.Empty : FacilityCode + "-";
            return $"{ID}({facilityCode}{EncodedCardNum})";
        }

        /// <summary>
        /// A null or non-CredentialCode argument returns false, and ID and Name are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var code = obj as CredentialCode;
            if (code == null)
            {
                return false;
            }
            if (EncodedCardNum.Equals(code.EncodedCardNum))
            {
                return FacilityCode.Equals(code.FacilityCode);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the two fields' hashes, so codes that are Equal always hash alike.
            return EncodedCardNum.GetHashCode() ^ FacilityCode.GetHashCode();
        }

        public class CredentialCodeEqualityComparer : IEqualityComparer<CredentialCode>
        {
            private static CredentialCodeEqualityComparer _Instance;
            /// <summary>
            /// Created on first access and reused after that.
            /// </summary>
            public static CredentialCodeEqualityComparer Instance
            {
                get
                {
                    if (_Instance == null)
                    {
                        _Instance = new CredentialCodeEqualityComparer();
                    }

                    return _Instance;
                }
            }

            public bool Equals(CredentialCode x, CredentialCode y)
            {
                if (x.EncodedCardNum.Equals(y.EncodedCardNum))
                {
                    return x.FacilityCode.Equals(y.FacilityCode);
                }
                return false;
            }

            public int GetHashCode([DisallowNull] CredentialCode obj)
            {
                return obj.GetHashCode() ^ obj.GetHashCode();
            }
        }
    }
}
