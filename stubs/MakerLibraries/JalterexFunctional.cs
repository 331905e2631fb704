// Stand-in for the maker's Jalterex.Functional library, which no registry serves: the members
// that UI.Core calls, each doing its real work.
using System;

namespace Jalterex.Functional
{
    /// <summary>
    /// A value, or the failure to have one.
    /// </summary>
    public sealed class Result<T>
    {
        private readonly T _value;

        internal Result(T value, bool isSuccess)
        {
            _value = value;
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }

        public T Value => IsSuccess ? _value : throw new InvalidOperationException("The result has no value.");

        public Result<TOut> OnSuccess<TOut>(Func<T, TOut> func)
        {
            return IsSuccess ? new Result<TOut>(func(_value), true) : new Result<TOut>(default, false);
        }
    }

    public static class ResultExtensions
    {
        /// <summary>
        /// A success holding the value, or a failure when the value is null.
        /// </summary>
        public static Result<T> ToResult<T>(this T value) where T : class
        {
            return new Result<T>(value, value != null);
        }
    }
}
