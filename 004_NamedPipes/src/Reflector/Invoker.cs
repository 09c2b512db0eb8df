/*
 * Calls a method on a target object by reflection, as described by a DataSet: the single table's
 * name is the method name, and the columns of its single row are the arguments in order.
 * CustomInvoker runs its checks in a fixed order and invokes the method only if every check
 * passes. Each failed check after the switch adds an exception to errors, sets retval to an
 * Exception holding that error's text and returns false. On success it returns true with the
 * method's return value, which is null for void.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Reflector
{
    class Invoker
    {

        //retval is a pointer to the return value of the invocation
        //asynchronous methods do not have return values
        internal bool CustomInvoker(object target, DataSet payload, bool isCustomInvoker,  List<Exception> errors, bool isSync, out object retval)
        {

            retval = null; //return value of the invoker's procedure

            // With the switch off, returns false while retval is still null and nothing has been
            // added to errors.
            if (!SwitchChecker(isCustomInvoker))     return false;

            if (!DataSetStructureChecker(payload))
            {
                errors.Add(new InvalidExpressionException("The dataset structure is corrupted"));
                // ToString gives the type and message, e.g.
                // "System.Data.InvalidExpressionException: The dataset structure is corrupted",
                // and that text becomes the new Exception's message.
                retval = new Exception(errors.LastOrDefault().ToString());
                return false;
            }

            if(!NamingChecker(payload))
            {
                errors.Add(new InvalidCastException("The delegate naming convention is not respected, must start with customreceiver_"));
                retval = new Exception(errors.LastOrDefault().ToString());
                return false;
            }

            // Public methods are not searched, and the name must match exactly, including case.
            // The query is deferred, so it runs again on each Count and ElementAt.
            var allmethods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)//IEnumerable with all the methods
                                              .Where(x => x.Name == payload.Tables[0].TableName);

            int methodPresence = AmbiguityChecker(allmethods);

            if (methodPresence < 1)
            {
                errors.Add(new InvalidCastException("Delegate not found, create it in the receiver class"));
                retval = new Exception(errors.LastOrDefault().ToString());
                return false;
            }
            // Overloads share one name, so two customreceiver_x methods with different parameters
            // end up here.
            if (methodPresence > 1)
            {
                errors.Add(new AmbiguousMatchException("Ambiguity in delegate name found, please use an unique one"));
                retval = new Exception(errors.LastOrDefault().ToString());
                return false;
            }

            List<object> args = new List<object>();

            if (!ArgsValidator(allmethods.ElementAt<MethodInfo>(0), payload, out args))
            {
                errors.Add(new ArgumentException("Type mismatch in arguments"));
                retval = new Exception(errors.LastOrDefault().ToString());
                return false;
            }

            if(!ReturnTypeChecker(allmethods.ElementAt<MethodInfo>(0), isSync))
            {
                if (isSync) errors.Add(new InvalidCastException("A delegate for a Sync method must have a return value"));
                else errors.Add(new InvalidCastException("A delegate for a Sync method must be of void type"));

                retval = new Exception(errors.LastOrDefault().ToString());
                return false;
            }


            try
            {
                // A fresh lookup by the same name and flags resolves to the single method found
                // above. Exceptions the method throws arrive wrapped in TargetInvocationException,
                // and retval then holds that exception itself.
                retval = target.GetType().GetMethod(payload.Tables[0].TableName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args.ToArray());
            }
            catch(Exception e)
            {
                errors.Add(e);
                retval = e;
                return false;
            }



            return true;
        }


        #region preliminary checks
        private bool SwitchChecker(bool isCustomInvoker)
        {
            return isCustomInvoker ? true : false;
        }

        /// <summary>
        /// Example: zero columns and zero rows pass, which gives a parameterless call; two columns
        /// and zero rows fail.
        /// </summary>
        private bool DataSetStructureChecker(DataSet ds)
        {
            if(ds.Tables.Count != 1)
            {
                return false;
            }
            if(ds.Tables[0].Rows.Count >1)
            {
                return false;
            }
            if(ds.Tables[0].Columns.Count > 0 && ds.Tables[0].Rows.Count != 1)
            {
                return false;
            }
            return true;
        }

        private bool NamingChecker(DataSet ds)
        {
            return ds.Tables[0].TableName.StartsWith("customreceiver_");
        }

        private int AmbiguityChecker(IEnumerable<MethodInfo> methods)
        {
            return methods.Count();
        }


        #endregion

        #region validation methods
        private bool ArgsValidator(MethodInfo method, DataSet ds, out List<object> args)
        {
            DataTable dt = ds.Tables[0];
            args = new List<object>();
            // With zero columns the loop never touches Rows[0], which the structure check needs
            // because it allows an empty table.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                args.Add(dt.Rows[0][i]);
            }

            if (method.GetParameters().Length != args.Count)
            {
                return false;
            }

            int c = 0;
            foreach(ParameterInfo info in method.GetParameters())
            {
                //verify if the type of param at c position is equal to the type of arg at position c
                string type1 = info.ParameterType.FullName;
                // Types must match exactly by name: an Int32 cell fails for an Int64 or
                // Nullable<Int32> parameter, and a null cell arrives as DBNull.
                string type2 = args.ElementAt(c++).GetType().FullName;
                if(type1 != type2)
                {
                    return false;
                }

                if (info.IsOut || info.IsIn || info.IsLcid || info.IsRetval)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True for sync with a non-void return, or for async with a void return; false for the
        /// other two cases.
        /// </summary>
        private bool ReturnTypeChecker(MethodInfo method, bool isSync)
        {
            //true if return type is void
            return isSync ^ (method.ReturnType == typeof(void)) ;
        }
        #endregion

    }
}
