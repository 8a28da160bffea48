/*
 * Argument guards that each return the checked value unchanged, so a caller can validate and
 * assign in one expression. On failure every guard first runs NotEmpty on the supplied parameter
 * name, so a null or blank name is reported as an error about "parameterName" instead. Null values
 * and empty collections raise OBVOVANArgumentNullException; blank strings and bad collection
 * members raise OBVOVANBaseException with code "1001".
 */
using System.Diagnostics;
using JetBrains.Annotations;
using EvtaNo.Core.Common;

namespace EvtaNo.Core.Common;

/// <summary>
/// Keeps the debugger from stepping into these guards.
/// </summary>
[DebuggerStepThrough]
public static class Check
{
    [ContractAnnotation("value:null => halt")]
    public static T NotNull<T>([NoEnumeration] T value, [InvokerParameterName] [NotNull] string parameterName)
    {
        if (value == null)
        {
            
            Check.NotEmpty(parameterName, nameof(parameterName));

            throw new OBVOVANArgumentNullException(parameterName);
        }

        return value;
    }

    [ContractAnnotation("value:null => halt")]
    public static string NotEmpty(string value, [InvokerParameterName] [NotNull] string parameterName)
    {
        Exception ex = null;
        if (value == null)
        {
            ex = new OBVOVANArgumentNullException(parameterName);
        }
        else if (value.Trim().Length == 0)
        {
            // A whitespace-only value such as "  " trims to length 0 and is treated as empty, not
            // as null.
            ex = new OBVOVANBaseException("1001",  parameterName);
        }

        if (ex != null)
        {
            // The exception is built before the name is checked; if the name itself is blank, this
            // recursive call throws first and stops there, because nameof yields a non-blank name.
            Check.NotEmpty(parameterName, nameof(parameterName));
            throw ex;
        }

        return value;
    }

    [ContractAnnotation("value:null => halt")]
    public static IEnumerable<T> NotEmpty<T>(IEnumerable<T> value, [InvokerParameterName] [NotNull] string parameterName)
    {
        if (!value.Any())
        {
            Check.NotEmpty(parameterName, nameof(parameterName));

            throw new OBVOVANArgumentNullException(parameterName);
        }

        return value;
    }

    [ContractAnnotation("value:null => halt")]
    public static IEnumerable<T> HasNoNull<T>(IEnumerable<T> value, [InvokerParameterName] [NotNull] string parameterName)
        where T : class
    {
        Check.NotNull(value, parameterName);

        // A single null element fails the whole argument.
        if (value.Any(e => e == null))
        {
            Check.NotEmpty(parameterName, nameof(parameterName));

            throw new OBVOVANBaseException("1001", parameterName);
        }

        return value;
    }

    [ContractAnnotation("value:null => halt")]
    public static IEnumerable<string> HasNoEmpty(IEnumerable<string> value, [InvokerParameterName] [NotNull] string parameterName)
    {
        Check.NotNull(value, parameterName);

        if (value.Any(string.IsNullOrWhiteSpace))
        {
            Check.NotEmpty(parameterName, nameof(parameterName));

            throw new OBVOVANBaseException("1001", parameterName);
        }

        return value;
    }
}
