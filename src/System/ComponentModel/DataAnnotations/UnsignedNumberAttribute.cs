/*
 * Validation attributes that check request values. UnsignedNumberAttribute accepts a positive
 * number, or a collection of positive numbers, and can also limit decimal places.
 * StringArrayAttribute accepts only a string array with at least one element. Both return their
 * result through the IsValid override that the DataAnnotations validator calls. Subclasses of
 * BaseValidationAttribute also expose an error-message code for the front end to use.
 */
namespace System.ComponentModel.DataAnnotations
{
    /// <summary>
    /// Base for the custom attributes. Only subclasses can assign ErrorMessageCode, and each one
    /// does so in its constructor.
    /// </summary>
    public abstract class BaseValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// 错误代码，用于验证错误时的前端多语言
        /// </summary>
        public string ErrorMessageCode { get; protected set; }
    }

    /// <summary>
    /// 单个string数组是否非空
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class StringArrayAttribute : RequiredAttribute
    {
        /// <summary>
        /// Replaces RequiredAttribute's check. A null array or an array of length zero fails.
        /// </summary>
        public override bool IsValid(object value)
        {
            string[] arrayValue = (string[])value;
            return arrayValue != null && arrayValue.Length > 0;
        }
    }

    /// <summary>
    /// <para>"不能为0或负数"的自定义数据验证必须大于0，支持decimal、uint、int、long及以上类型的集合,包含0会验证不通过；如果指定了小数的位数，那么他强制验证</para>
    /// <para>限制集合时,如果集合为null会返回false,除非设置AllowNullable = true;数值本身的类型无需设置AllowNullable</para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class UnsignedNumberAttribute : BaseValidationAttribute
    {
        /// <summary>
        /// 申明小数长度，不申明则不做数值小数位数验证
        /// </summary>
        public int Decimals { get; set; } = -1;
        /// <summary>
        /// A bare [UnsignedNumber] binds to this constructor rather than to the one whose
        /// parameters are all optional. Decimals then keeps its initializer value of -1, so no
        /// decimal-place check runs, and AllowNullable stays false.
        /// </summary>
        public UnsignedNumberAttribute() { ErrorMessageCode = "{0}不能为空"; }

        /// <summary>
        /// 是否允许为null或者0
        /// </summary>
        public bool AllowNullable { get; set; }

        /// <summary>
        /// 不能为0或负数[decimal、uint、int、long及以上类型的集合,如果包含0会报错,三个构造函数选一个]
        /// </summary>
        /// <param name="decimals">强制小数位数</param>
        public UnsignedNumberAttribute(int decimals) : this(decimals, false) { }

        /// <summary>
        /// 不能为0或负数[decimal、uint、int、long及以上类型的集合,如果包含0会报错,三个构造函数选一个]
        /// </summary>
        /// <param name="allowNullable">允许为空(null,0)</param>
        public UnsignedNumberAttribute(bool allowNullable) : this(-1, allowNullable) { }

        /// <summary>
        /// 不能为0或负数[decimal、uint、int、long及以上类型的集合,如果包含0会报错,三个构造函数选一个]
        /// </summary>
        /// <param name="decimals">强制小数位数</param>
        /// <param name="allowNullable">允许为空(null,0)</param>
        public UnsignedNumberAttribute(int decimals = -1, bool allowNullable = false)
        {
            this.Decimals = decimals;
            AllowNullable = allowNullable;
            this.ErrorMessageCode = "{0}不能为空";
        }

        /// <summary>
        /// 做是否空校验
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool IsValid(object value)
        {
            // A null int? or decimal? property arrives here as null. A nullable that has a value
            // is boxed as its underlying type, so it reaches the matching scalar branch below.
            if (value == null) { return AllowNullable;/*该项注释是用来控制允许空值*/ }
            if (value is int intValue)
            {
                // With AllowNullable, zero passes as well. Negative values fail in either case.
                return intValue > 0 || AllowNullable && intValue == 0;
            }
            else if (value is uint uintValue)
            {
                return uintValue > 0 || AllowNullable && uintValue == 0;
            }
            else if (value is long longValue)
            {
                return longValue > 0 || AllowNullable && longValue == 0;
            }
            else if (value is decimal decimalValue)
            {
                // Negative values fail even when AllowNullable is set. Zero fails only when
                // AllowNullable is not set.
                if (decimalValue < 0 || !AllowNullable && decimalValue == 0) { return false; }
                return CheckDecimalDecimals(decimalValue);
            }
            else if (value is IEnumerable<int> intListValue)
            {
                // Collections reject zero whatever AllowNullable says. AllowNullable only decides
                // whether an empty collection passes.
                return !intListValue.Any(a => a <= 0) && CheckAllowNullable(intListValue);
            }
            else if (value is IEnumerable<uint> uintListValue)
            {
                return !uintListValue.Any(a => a == 0) && CheckAllowNullable(uintListValue);
            }
            else if (value is IEnumerable<long> longListValue)
            {
                return !longListValue.Any(a => a <= 0) && CheckAllowNullable(longListValue);
            }
            else if (value is IEnumerable<decimal> decimalListValue)
            {
                // The decimal list is enumerated up to three times here, once for sign, once for
                // emptiness and once for decimal places.
                if (decimalListValue.Any(a => a <= 0)) { return false; }
                if (!CheckAllowNullable(decimalListValue)) { return false; }
                foreach (var decimalObj in decimalListValue) { if (!CheckDecimalDecimals(decimalObj)) { return false; } }
                return true;
            }
            else { throw new EvtaNo.Core.Common.OBVOVANBaseException("UnsignedNumberAttribute不支持数据类型" + value.GetType().FullName); }

            #region 本方法中的小函数
            //---------------------本方法中的小函数---------------------
            bool CheckDecimalDecimals(decimal value)
            {
                // The value's text after TrimEndZero is checked by counting the characters after
                // the dot. For "1.234" with Decimals = 2, the length is 5 and dotIndex is 1, so
                // 5-1-1 = 3 > 2 and the value fails. A value with no dot passes.
                if (Decimals < 0) { return true; }
                var tempValue = DecimalExtension.TrimEndZero(value);
                var dotIndex = tempValue.IndexOf(".");
                if (dotIndex < 0) { return true; } else { return (tempValue.Length - dotIndex - 1) <= Decimals; }
            }
            bool CheckAllowNullable<T>(IEnumerable<T> list) { return AllowNullable || list.Any(); }
            //---------------------------------------------------------            
            #endregion
        }
    }
}
