using System;
using System.Linq.Expressions;
using System.Reflection;
using Common.LoggerWrapper;

namespace Common.Shared
{
    /// <summary>
    /// Every public method catches all exceptions, logs them as fatal and returns the matching
    /// placeholder constant instead of throwing, so callers must compare the result against the
    /// placeholder to detect failure.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Placeholder results returned on any failure, including a null expression or an
        /// expression of the wrong shape.
        /// </summary>
        private const string DefaultFieldName = "GetFieldNameFailed";
        private const string DefaultPropertyName = "GetPropertyNameFailed";
        private const string DefaultFunctionName = "GetFunctionNameFailed";

        #region "Field"

        /// <summary>
        /// Gets field name by field expression, returns the field name of the filed in the expression in dot notation.
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TField"></typeparam>
        /// <param name="fieldExpression"></param>
        /// <returns></returns>
        public static string GetFieldName<TModel, TField>(Expression<Func<TModel, TField>> fieldExpression)
        {
            var result = DefaultFieldName;
            try
            {
                // This exception is caught by the method's own catch block, so a null argument
                // never reaches the caller and yields DefaultFieldName.
                if (fieldExpression == null)
                {
                    throw new ArgumentNullException("fieldExpression");
                }

                // The cast gives null when the body is not a plain member access. One example is a
                // value-type field read through a lambda typed to return object, where the body is
                // a Convert node. The private overload then throws and the placeholder is
                // returned.
                result = GetFieldName(fieldExpression.Body as MemberExpression).Name;
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get field name:", ex);
                result = DefaultFieldName;
            }

            return result;
        }

        /// <summary>
        /// Gets field name by field expression in the form: [Full name of declaring class].[Name of the field].
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TField"></typeparam>
        /// <param name="fieldExpression"></param>
        /// <returns></returns>
        public static string GetFieldFullName<TModel, TField>(Expression<Func<TModel, TField>> fieldExpression)
        {
            var result = DefaultFieldName;
            try
            {
                if (fieldExpression == null)
                {
                    throw new ArgumentNullException("fieldExpression");
                }

                var memberInfo = GetFieldName(fieldExpression.Body as MemberExpression);
                // DeclaringType is the class that declares the field, which can be a base class of
                // TModel. A field Count declared in nested type Outer.Inner of namespace Ns gives
                // "Ns.Outer+Inner.Count", because FullName marks nesting with '+'.
                result = string.Format("{0}.{1}", memberInfo.DeclaringType.FullName, memberInfo.Name);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get instance field full name:", ex);
                result = DefaultFieldName;
            }

            return result;
        }

        /// <summary>
        /// Gets field name by field expression, returns the field name of the filed in the expression in dot notation.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldExpression"></param>
        /// <returns></returns>
        public static string GetFieldName<T>(Expression<Func<T>> fieldExpression)
        {
            var result = DefaultFieldName;
            try
            {
                if (fieldExpression == null)
                {
                    throw new ArgumentNullException("fieldExpression");
                }

                // Parameterless form for expressions with no lambda parameter, such as () =>
                // someObject.someField; the same member-access rules apply.
                result = GetFieldName(fieldExpression.Body as MemberExpression).Name;
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get instance field name:", ex);
                result = DefaultFieldName;
            }

            return result;
        }

        /// <summary>
        /// Gets field name by field expression in the form: [Full name of declaring class].[Name of the field].
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldExpression"></param>
        /// <returns></returns>
        public static string GetFieldFullName<T>(Expression<Func<T>> fieldExpression)
        {
            var result = DefaultFieldName;
            try
            {
                if (fieldExpression == null)
                {
                    throw new ArgumentNullException("fieldExpression");
                }

                var memberInfo = GetFieldName(fieldExpression.Body as MemberExpression);
                result = string.Format("{0}.{1}", memberInfo.DeclaringType.FullName, memberInfo.Name);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get instance field full name:", ex);
                result = DefaultFieldName;
            }

            return result;
        }

        /// <summary>
        ///     Return the field name of the field provided.
        /// </summary>
        /// <param name="memberExpression"></param>
        /// <returns></returns>
        private static MemberInfo GetFieldName(MemberExpression memberExpression)
        {
            // Shared by all field overloads. Both checks throw ArgumentException, which the public
            // callers turn into DefaultFieldName.
            if (memberExpression == null)
            {
                throw new ArgumentException("The expression is not a member access expression.", "fieldExpression");
            }

            // Property accesses also produce a MemberExpression, so this check is what separates
            // them; static fields pass.
            if ((memberExpression.Member as FieldInfo) == null)
            {
                throw new ArgumentException("The member access expression does not access a field.", "fieldExpression");
            }
            
            return memberExpression.Member;
        }

        #endregion

        #region "Property"

        /// <summary>
        /// Gets property name by property get expression, returns the property get of the filed in the expression in dot notation.
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <returns></returns>
        public static string GetPropertyName<TModel, TProperty>(Expression<Func<TModel, TProperty>> propertyExpression)
        {
            var result = DefaultPropertyName;
            try
            {
                if (propertyExpression == null)
                {
                    throw new ArgumentNullException("propertyExpression");
                }

                // Same contract as the field path: any failure yields DefaultPropertyName rather
                // than an exception.
                result = GetPropertyName(propertyExpression.Body as MemberExpression).Name;
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get property name:", ex);
                result = DefaultPropertyName;
            }

            return result;
        }

        /// <summary>
        /// Gets property name by property get expression, returns the full property name of the filed in the expression in dot notation: [Full name of declaring class].[Name of the Property].
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <returns></returns>
        public static string GetPropertyFullName<TModel, TProperty>(Expression<Func<TModel, TProperty>> propertyExpression)
        {
            var result = DefaultPropertyName;
            try
            {
                if (propertyExpression == null)
                {
                    throw new ArgumentNullException("propertyExpression");
                }

                var memberInfo = GetPropertyName(propertyExpression.Body as MemberExpression);
                // The declaring type can differ from TModel when the property is inherited, e.g.
                // "Ns.Base.Id" for an Id declared on Base.
                result = string.Format("{0}.{1}", memberInfo.DeclaringType.FullName, memberInfo.Name);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get instance property full name:", ex);
                result = DefaultPropertyName;
            }

            return result;
        }

        /// <summary>
        /// Gets property name by property get expression, returns the property get of the filed in the expression in dot notation.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <returns></returns>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var result = DefaultPropertyName;
            try
            {
                if (propertyExpression == null)
                {
                    throw new ArgumentNullException("propertyExpression");
                }

                result = GetPropertyName(propertyExpression.Body as MemberExpression).Name;
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get instance property name:", ex);
                result = DefaultPropertyName;
            }

            return result;
        }

        /// <summary>
        /// Gets property name by property get expression, returns the full property name of the filed in the expression in dot notation: [Full name of declaring class].[Name of the Property].
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <returns></returns>
        public static string GetPropertyFullName<T>(Expression<Func<T>> propertyExpression)
        {
            var result = DefaultPropertyName;
            try
            {
                if (propertyExpression == null)
                {
                    throw new ArgumentNullException("propertyExpression");
                }

                var memberInfo = GetPropertyName(propertyExpression.Body as MemberExpression);
                result = string.Format("{0}.{1}", memberInfo.DeclaringType.FullName, memberInfo.Name);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get instance property full name:", ex);
                result = DefaultPropertyName;
            }

            return result;
        }

        /// <summary>
        /// Gets the MemberInfo of the property in the expression.
        /// </summary>
        /// <param name="memberExpression"></param>
        /// <returns></returns>
        private static MemberInfo GetPropertyName(MemberExpression memberExpression)
        {
            if (memberExpression == null)
            {
                throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
            }

            // The member must be a property; a field accessed through the same expression form is
            // refused here.
            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("The member access expression does not access a property.", "propertyExpression");
            }

            // Unlike the field path, static properties are refused, so only instance property
            // accesses produce a name.
            if (propertyInfo.GetMethod.IsStatic)
            {
                throw new ArgumentException("The referenced property is a static property.", "propertyExpression");
            }

            return memberExpression.Member;
        }

        #endregion

        #region "Function"

        /// <summary>
        /// Gets the name of the Function from the expression.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="functionExpression"></param>
        /// <returns></returns>
        public static string GetFunctionName<T>(Expression<Func<T>> functionExpression)
        {
            var result = DefaultFunctionName;
            try
            {
                if (functionExpression == null)
                {
                    throw new ArgumentNullException("functionExpression");
                }

                result = GetFunctionMemberInfo(functionExpression).Name;
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get function name:", ex);
                result = DefaultFunctionName;
            }

            return result;
        }
        /// <summary>
        /// Gets the name of the Function from the expression in the form: [Full name of declaring class].[Name of the function].
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="functionExpression"></param>
        /// <returns></returns>
        public static string GetFunctionFullName<T>(Expression<Func<T>> functionExpression)
        {
            var result = DefaultFunctionName;
            try
            {
                if (functionExpression == null)
                {
                    throw new ArgumentNullException("functionExpression");
                }

                var memberInfo = GetFunctionMemberInfo(functionExpression);
                result = string.Format("{0}.{1}", memberInfo.DeclaringType.FullName, memberInfo.Name);
            }
            catch (Exception ex)
            {
                Logger.Instance.Fatal("Failed to get function name:", ex);
                result = DefaultFunctionName;
            }

            return result;
        }

        /// <summary>
        /// Gets the MemberInfo of the function from the expression.
        /// </summary>
        /// <param name="lambdaExpression"></param>
        /// <returns></returns>
        private static MethodInfo GetFunctionMemberInfo(LambdaExpression lambdaExpression)
        {
            if (lambdaExpression == null)
            {
                throw new ArgumentException("The lambda expression cannot be null.", "functionExpression");
            }

            // Only the outermost call of the body is used: () => a.First().Second() yields
            // "Second". A call wrapped in a conversion is not a MethodCallExpression and is
            // refused.
            var methodCallExpression = lambdaExpression.Body as MethodCallExpression;
            if (methodCallExpression == null)
            {
                throw new ArgumentException("The expression is not a method call access expression.", "functionExpression");
            }

            // The returned MethodInfo is the called method, so DeclaringType in
            // GetFunctionFullName names the class that declares it.
            return methodCallExpression.Method;
        }

        #endregion
    }
}
