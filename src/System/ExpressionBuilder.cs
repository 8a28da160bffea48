/*
 * Joins two predicate lambdas on the same type into one using AndAlso or OrElse. Combine creates
 * one fresh parameter and uses ReplaceExpressionVisitor to rewrite each body so it refers to that
 * parameter instead of its own. It then wraps the joined bodies in a new lambda, so the result is
 * a single expression tree with no invocation of the original lambdas.
 */
using System.Linq.Expressions;

namespace System
{
    /// <summary>
    /// 表达式构建器
    /// </summary>
    public static class ExpressionBuilder
    {
        #region public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        /// <summary>
        /// And
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            // AndAlso short-circuits: when first is false, second is not evaluated.
            return first.Combine(second, Expression.AndAlso);
        }
        #endregion

        #region public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        /// <summary>
        /// Or
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            // OrElse skips second when first is true.
            return first.Combine(second, Expression.OrElse);
        }
        #endregion

        #region private class ReplaceExpressionVisitor : ExpressionVisitor
        private class ReplaceExpressionVisitor : ExpressionVisitor
        {
            #region Private Fields

            private readonly Expression _oldValue;
            private readonly Expression _newValue;

            #endregion

            #region Public Constructors

            public ReplaceExpressionVisitor(Expression oldValue, Expression newValue)
            {
                _oldValue = oldValue;
                _newValue = newValue;
            }
            #endregion

            #region Public Methods
            public override Expression? Visit(Expression? node)
            {
                // Expression has no == overload, so this is a reference check. Only the exact
                // parameter node of the source lambda is swapped, not another parameter that has
                // the same name and type.
                if (node == _oldValue)
                    return _newValue;
                return base.Visit(node);
            }
            #endregion
        }
        #endregion

        #region private static Expression<Func<T, bool>> Combine<T>(this Expression<Func<T, bool>> expr1,Expression<Func<T, bool>> expr2, Func<Expression, Expression, BinaryExpression> func)
        /// <summary>
        /// Express And Or 合併
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expr1"></param>
        /// <param name="expr2"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        private static Expression<Func<T, bool>> Combine<T>(
            this Expression<Func<T, bool>> expr1,
            Expression<Func<T, bool>> expr2, Func<Expression, Expression, BinaryExpression> func)
        {
            ParameterExpression param = Expression.Parameter(typeof(T));
            // Without this rewrite, each body would still point at its own lambda's parameter,
            // which is out of scope in the new lambda, so compiling it would throw.
            Expression left = new ReplaceExpressionVisitor(expr1.Parameters[0], param).Visit(expr1.Body);
            Expression right = new ReplaceExpressionVisitor(expr2.Parameters[0], param).Visit(expr2.Body);
            // The first lambda's body stays on the left, so it is evaluated first.
            return Expression.Lambda<Func<T, bool>>(func(left, right), param);
        }
        #endregion
    }
}
