using System;
using System.Reflection;
using System.Threading;

namespace ConfigManager.Tests
{
    /// <summary>
    /// Wrapper around complex .NET Reflection Framework.
    /// Please, use it to avoid most of reflection headaches...
    /// </summary>
    public sealed class Reflection
    {
        /// <summary>
        /// The private constructor blocks instances, so every member is used statically.
        /// </summary>
        private Reflection() { }

        #region Fields methods

        /// <summary>
        /// Get value of field via reflection.
        /// </summary>
        public static object GetConst(string FieldName, object instance)
        {
            // The lookup asks only for static fields, so the instance serves just to find the
            // type. GetValue ignores it for a static field. A missing name makes GetField return
            // null, and the call then throws NullReferenceException.
            Type type = instance.GetType();
            return type.GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public).GetValue(instance);
        }

        /// <summary>
        /// Get value of field via reflection.
        /// </summary>
        public static object GetField(string FieldName, object instance)
        {
            // Uses the runtime type of the instance. A private field declared on a base class is
            // not found this way; use the overload that takes the declaring type.
            Type type = instance.GetType();
            return type.GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(instance);
        }

        /// <summary>
        /// Get value of field via reflection.
        /// </summary>  
        public static object GetField(string FieldName, object instance, Type type)
        {
            return type.GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(instance);
        }

        /// <summary>
        /// Sets value of field via reflection.
        /// </summary>
        public static void SetField(string FieldName, object instance, object value)
        {
            // Only non-public instance fields are searched here, so a public field name returns
            // null and the call throws.
            Type type = instance.GetType();
            type.GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance, value);
        }

        /// <summary>
        /// Sets value of field via reflection.
        /// </summary>
        public static void SetField(string FieldName, object instance, Type type, object value)
        {
            type.GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Invokes method using reflection.
        /// </summary>
        public static object InvokeMethod(string methodName, object instance, object[] args)
        {
            // InvokeMember wraps an exception thrown by the target method in
            // TargetInvocationException. The catch below unwraps it, so tests see the method's own
            // exception type.
            try
            {
				return instance.GetType().InvokeMember(methodName, 
					BindingFlags.InvokeMethod | 
					BindingFlags.Public |  BindingFlags.NonPublic |
					BindingFlags.Instance,
					Type.DefaultBinder,
					instance,
					args,
					Thread.CurrentThread.CurrentCulture
				);				
            }
            catch (Exception e)
            {
                // Rethrowing loses the original stack trace, but it keeps the exception type that
                // tests assert on.
                if ( e.InnerException != null ) {
                    throw e.InnerException;
                }

                // Binding failures, such as a wrong name or argument count, usually carry no inner
                // exception and end up here as ArgumentException.
                throw new ArgumentException("InvokeMethod in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Invokes method using reflection.
        /// </summary>
        public static object InvokeMethod(string methodName, object instance, object[] args, Type type)
        {
            try
            {
                // The explicit type lets the lookup reach private methods declared on a base class
                // of the instance.
                return type.InvokeMember(methodName,
                    BindingFlags.InvokeMethod | 
					BindingFlags.Public |  BindingFlags.NonPublic |
					BindingFlags.Instance,
                    Type.DefaultBinder,
                    instance,
                    args,
                    Thread.CurrentThread.CurrentCulture
                );
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw new ArgumentException("InvokeMethod in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Reads property value using reflection.
        /// </summary>
        public static object ReadProperty(string propertyName, object instance)
         {
            // Property getters compile to methods named get_X. Calling that method by name
            // therefore reaches non-public getters too.
            return InvokeMethod("get_" + propertyName, instance, null);
        }

        /// <summary>
        /// Reads property value using reflection.
        /// </summary>
        public static object ReadProperty(string propertyName, object instance, Type type)
        {
            return InvokeMethod("get_" + propertyName, instance, null, type);
        }        

        /// <summary>
        /// Writes property value using reflection.
        /// </summary>
        public static void WriteProperty(string propertyName, object instance, object value)
        {
            // The setter takes exactly one argument: the new value.
            InvokeMethod("set_" + propertyName, instance, new object[] { value });
        }

        #endregion 

        #region Static methods

        /// <summary>
        /// Gets value of static field using reflection.
        /// </summary>
        public static object GetStaticField(string fieldName, Type type)
        {
            // GetField here is a lookup flag and has no effect on GetType().GetField; static
            // fields are read with a null target.
            return type.GetField(fieldName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField)
                .GetValue(null);
        }

        /// <summary>
        /// Sets value of static field using reflection.
        /// </summary>
        public static void SetStaticField(string fieldName, Type type, object value)
        {
            type.GetField(fieldName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
        }

        /// <summary>
        /// Invokes static method using reflection.
        /// </summary>
        public static object InvokeStaticMethod(string methodName, Type type, object[] args)
        {
            try
            {
                // A null target plus the Static flag means only static methods are bound. Instance
                // methods with the same name are not found.
                return type.InvokeMember(
                    methodName,
                    BindingFlags.InvokeMethod | 
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static,
                    Type.DefaultBinder,
                    null,
                    args,
                    Thread.CurrentThread.CurrentCulture
                );
            }
            catch (Exception e)
            {
                if ( e.InnerException != null ) {
                    throw e.InnerException;
                }

                throw new ArgumentException("InvokeMethod in Common.Reflection failed.");
            }
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Gets an array of attributes that were defined on property using reflection.
        /// </summary>
        /// <param name="propertyName">Name of the property to be reflected on.</param>
        /// <param name="type">Reflected class type.</param>
        /// <param name="attribute">Attribute type.</param>
        /// <returns>Array of <see cref="System.Attribute"/> objects.</returns>
        public static object[] GetPropertyAttributes(string propertyName, Type type, Type attribute)
        {
            try
            {
                // Returns null rather than throwing when the property does not exist. Callers must
                // check for null.
                PropertyInfo info = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                // Passing false for inherit means only attributes declared directly on this member
                // are returned.
                return info != null ? info.GetCustomAttributes(attribute, false) : null;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw new ArgumentException("GetPropertyAttributes in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Gets an array of attributes that were defined on property using reflection.
        /// </summary>
        /// <param name="propertyName">Name of the property to be reflected on.</param>
        /// <returns>Array of <see cref="System.Attribute"/> objects.</returns>
        public static object[] GetPropertyAttributes(string propertyName, Type type)
        {
            try
            {
                PropertyInfo info = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                return info != null ? info.GetCustomAttributes(false) : null;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw new ArgumentException("GetPropertyAttributes in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Gets an array of attributes that were defined on field using reflection.
        /// </summary>
        /// <param name="fieldName">Name of the field to be reflected on.</param>
        /// <param name="type">Reflected class type.</param>
        /// <param name="attribute">Attribute type.</param>
        /// <returns>Array of <see cref="System.Attribute"/> objects.</returns>
        public static object[] GetFieldAttributes(string fieldName, Type type, Type attribute)
        {
            try
            {
                // Instance and static fields are searched together. If the name exists as both,
                // the lookup has no way to choose.
                FieldInfo info = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                return info != null ? info.GetCustomAttributes(attribute, false) : null;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw new ArgumentException("GetFieldAttributes in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Gets an array of attributes that were defined on field using reflection.
        /// </summary>
        /// <param name="fieldName">Name of the field to be reflected on.</param>
        /// <returns>Array of <see cref="System.Attribute"/> objects.</returns>
        public static object[] GetFieldAttributes(string fieldName, Type type)
        {
            try
            {
                FieldInfo info = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                return info != null ? info.GetCustomAttributes(false) : null;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw new ArgumentException("GetFieldAttributes in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Gets an array of attributes that were defined on method using reflection.
        /// </summary>
        /// <param name="methodName">Name of the method to be reflected on.</param>
        /// <param name="type">Reflected class type.</param>
        /// <returns>Array of <see cref="System.Attribute"/> objects.</returns>
        public static object[] GetMethodAttributes(string methodName, Type type)
        {
            try
            {
                // GetMethod throws AmbiguousMatchException when the name is overloaded. That
                // exception has no inner exception, so it surfaces as ArgumentException.
                MethodInfo info = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                return info != null ? info.GetCustomAttributes(false) : null;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw new ArgumentException("GetMethodAttributes in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Gets an array of attributes that were defined on method using reflection.
        /// </summary>
        /// <param name="methodName">Name of the method to be reflected on.</param>
        /// <param name="type">Reflected class type.</param>
        /// <param name="attribute">Attribute type.</param>
        /// <returns>Array of <see cref="System.Attribute"/> objects.</returns>
        public static object[] GetMethodAttributes(string methodName, Type type, Type attribute)
        {
            try
            {
                MethodInfo info = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                return info != null ? info.GetCustomAttributes(attribute, false) : null;
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw new ArgumentException("GetMethodAttributes in Common.Reflection failed.");
            }
        }

        #endregion


        /// <summary>
        /// GetProperty without flags sees public properties only. A missing or non-public property
        /// gives null, so the NullReferenceException is caught and reported as ArgumentException.
        /// </summary>
        public static bool PropertyHasGetter( string propertyName, Type type ) {
            try {
                PropertyInfo info = type.GetProperty(propertyName);

               return info.CanRead;
            } catch (Exception e) {
                if ( e.InnerException != null ) {
                    throw e.InnerException;
                }

                throw new ArgumentException("PropertyHasGetter in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Reports whether any setter exists, including a non-public one, as long as the property
        /// itself is public.
        /// </summary>
        public static bool PropertyHasSetter( string propertyName, Type type ) {
            try {
                PropertyInfo info = type.GetProperty(propertyName);

                return info.CanWrite;
            } catch (Exception e) {
                if ( e.InnerException != null ) {
                    throw e.InnerException;
                }

                throw new ArgumentException("PropertyHasSetter in Common.Reflection failed.");
            }
        }

        /// <summary>
        /// Matches on the simple Name, not FullName. The first nested type with that name wins.
        /// </summary>
        public static Type GetPrivateType( Type parentType, string privateTypeName ) {
            Type[] privateTypes = parentType.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);

            foreach ( Type privateType in privateTypes ) {
                if ( privateType.Name == privateTypeName ) {
                    return privateType;
                }
			}	

			// Null means no nested type had that name. Callers passing this on will fail at the
			// GetField call.
			return null;
		}	

        public static System.Enum GetPrivateEnumValue(Type parentType, string privateEnumTypeName, string privateEnumValueName) {

            Type privateEnumType = Reflection.GetPrivateType( parentType, privateEnumTypeName );
            // Enum members are public static fields, so the static field reader returns the boxed
            // value.
            object privateEnumValue = Reflection.GetStaticField(privateEnumValueName, privateEnumType);

			// The as cast yields null if the field is not of an enum type.
			return privateEnumValue as System.Enum;
		}
	}
}
