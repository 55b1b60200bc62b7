/*
 * Holds five minimum counts for operator passwords and moves them to and from a pipe-separated
 * string. The string constructor reads the counts in the same order that ToString writes them.
 * After reading, it raises the minimum length to at least the sum of the four character counts.
 * Each property setter goes through Set, which raises PropertyChanged only when the value really
 * changes. Update copies another policy's values into this instance through
 * CommonMapper.ValueTypeMap, so bound views are notified only for the properties that differ.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// Operator password policy
    /// </summary>
    public class OperatorPasswordPolicy : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing fields are written directly in the constructor, so no PropertyChanged is
        /// raised while an instance is being built.
        /// </summary>
        private int minOfDigits;
        private int minOfLowerCaseLetters;
        private int minOfUpperCaseLetters;
        private int minOfSymbols;
        private int minLength;
        /// <summary>
        /// Constructor
        /// </summary>
        public OperatorPasswordPolicy()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">IMPORTANT: Data must be in format minNumbers|minLowerCase|minUpperCase|minSymbols|minLength</param>
        public OperatorPasswordPolicy(string value)
        {
            // Empty segments are dropped before counting, so positions refer to non-empty parts
            // only. A null value throws here.
            string[] data = value.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Any count other than exactly five leaves every field at zero, and the length lift
            // below then keeps MinLength at zero.
            if (data.Length == 5)
            {
                this.minOfDigits = Converter.ToInt32(data[0]);
                this.minOfLowerCaseLetters = Converter.ToInt32(data[1]);
                this.minOfUpperCaseLetters = Converter.ToInt32(data[2]);
                this.minOfSymbols = Converter.ToInt32(data[3]);
                this.minLength = Converter.ToInt32(data[4]);
            }
            // A password must be able to hold every required character, so the length is lifted to
            // the sum of the counts. For "2|1|1|1|3" the sum is 5, which is more than 3, so
            // MinLength becomes 5. For "1|1|0|0|8" the sum is 2, so MinLength stays 8. The
            // property setters do not repeat this lift.
            this.minLength = (this.minOfDigits + this.minOfLowerCaseLetters + this.minOfUpperCaseLetters + this.minOfSymbols > this.minLength) ? this.minOfDigits + this.minOfLowerCaseLetters + this.minOfUpperCaseLetters + this.minOfSymbols : this.minLength;
        }
        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Property changed event raiser
        /// </summary>
        /// <param name="propertyName">Property name</param>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call makes raising safe when nothing is subscribed.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Backing field setter which raises PropertyChanged event
        /// </summary>
        /// <typeparam name="T">Backing field type</typeparam>
        /// <param name="storage">Backing field reference</param>
        /// <param name="value">Value</param>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals boxes value types and compares them by value, so assigning the current
            // value returns false and raises no event.
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            // The name comes from CallerMemberName, so each property setter passes its own name
            // without spelling it out.
            this.RaisePropertyChanged(propertyName);
            return true;
        }
        /// <summary>
        /// Minimum number of digits
        /// </summary>
        [Display(Name = "Digits count")]
        [Required(ErrorMessage = "The {0} field is required.")]
        [Range(0, 65535)]
        public int MinOfDigits
        {
            get { return this.minOfDigits; }
            set { this.Set(ref this.minOfDigits, value); }
        }
        /// <summary>
        /// Minimum number of lower-case letters
        /// </summary>
        [Display(Name = "Lower case count")]
        [Required(ErrorMessage = "The {0} field is required.")]
        [Range(0, 65535)]
        public int MinOfLowerCaseLetters
        {
            get { return this.minOfLowerCaseLetters; }
            set { this.Set(ref this.minOfLowerCaseLetters, value); }
        }
        /// <summary>
        /// Minimum number of upper-case letters
        /// </summary>
        [Display(Name = "Upper case count")]
        [Required(ErrorMessage = "The {0} field is required.")]
        [Range(0, 65535)]
        public int MinOfUpperCaseLetters
        {
            get { return this.minOfUpperCaseLetters; }
            set { this.Set(ref this.minOfUpperCaseLetters, value); }
        }
        /// <summary>
        /// Minimum number of symbols
        /// </summary>
        [Display(Name = "Symbols count")]
        [Required(ErrorMessage = "The {0} field is required.")]
        [Range(0, 65535)]
        public int MinOfSymbols
        {
            get { return this.minOfSymbols; }
            set { this.Set(ref this.minOfSymbols, value); }
        }
        /// <summary>
        /// Minimum password length
        /// </summary>
        [Display(Name = "Password length")]
        [Required(ErrorMessage = "The {0} field is required.")]
        [Range(0, 65535)]
        public int MinLength
        {
            get { return this.minLength; }
            set { this.Set(ref this.minLength, value); }
        }
        /// <summary>
        /// To string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The order matches the string constructor, so feeding this output back in rebuilds
            // the same counts, apart from the length lift.
            return string.Join("|", this.MinOfDigits, this.MinOfLowerCaseLetters, this.MinOfUpperCaseLetters, this.MinOfSymbols, this.MinLength);
        }
        internal void Update(OperatorPasswordPolicy passwordPolicy)
        {
            // The argument order sends values from passwordPolicy into this instance.
            CommonMapper.ValueTypeMap(passwordPolicy, this);
        }
    }
}
