/*
 * Adds Windows Forms data bindings whose property names come from lambda expressions instead of
 * strings. Each overload turns the control-side lambda and the source-side lambda into plain
 * member names through ProcessExpression. It then hands those names to the
 * ControlBindingsCollection, and the overloads without a formatting flag pass false. Only the
 * outermost member's name is used, so x => x.Address.City binds to "City". The type parameters
 * only type-check the lambdas.
 */
namespace BRIBEVIO.Helper;

using System;
using System.Linq.Expressions;
using System.Windows.Forms;

public static class BindingExtensions
{
    /// <summary>
    /// Fixes the control type to Control, so the control lambda can name only members declared on
    /// Control.
    /// </summary>
    public static Binding Add<T>(
       this ControlBindingsCollection dataBindings,
       object dataSource,
       Expression<Func<Control, object>> controlExpression,
       Expression<Func<T, object>> objectExpression)
    {
        return Add(dataBindings, dataSource, controlExpression, objectExpression, false);
    }

    public static Binding Add<T>(
        this ControlBindingsCollection dataBindings,
        object dataSource,
        Expression<Func<Control, object>> controlExpression,
        Expression<Func<T, object>> objectExpression,
        bool formattingEnabled)
    {
        var controlPropName = ProcessExpression(controlExpression.Body);
        var objectPropName = ProcessExpression(objectExpression.Body);
        return dataBindings.Add(controlPropName, dataSource, objectPropName, formattingEnabled);
    }

    public static Binding Add<T, K>(
        this ControlBindingsCollection dataBindings,
        object dataSource,
        Expression<Func<K, object>> controlExpression,
        Expression<Func<T, object>> objectExpression)
    {
        return Add(dataBindings, dataSource, controlExpression, objectExpression, false);
    }

    public static Binding Add<T, K>(
        this ControlBindingsCollection dataBindings,
        object dataSource,
        Expression<Func<K, object>> controlExpression,
        Expression<Func<T, object>> objectExpression,
        DataSourceUpdateMode dataSourceUpdateMode,
        ControlUpdateMode controlUpdateMode = ControlUpdateMode.OnPropertyChanged)
    {
        // Formatting is turned off here, and only the two update modes are passed on.
        return Add(dataBindings, dataSource, controlExpression, objectExpression, false, dataSourceUpdateMode, controlUpdateMode);
    }

    public static Binding Add<T, K>(
        this ControlBindingsCollection dataBindings,
        object dataSource,
        Expression<Func<K, object>> controlExpression,
        Expression<Func<T, object>> objectExpression,
        bool formattingEnabled)
    {
        var controlPropName = ProcessExpression(controlExpression.Body);
        var objectPropName = ProcessExpression(objectExpression.Body);
        return dataBindings.Add(controlPropName, dataSource, objectPropName, formattingEnabled);
    }

    public static Binding Add<T, K>(
        this ControlBindingsCollection dataBindings,
        object dataSource,
        Expression<Func<K, object>> controlExpression,
        Expression<Func<T, object>> objectExpression,
        bool formattingEnabled,
        DataSourceUpdateMode dataSourceUpdateMode,
        ControlUpdateMode controlUpdateMode = ControlUpdateMode.OnPropertyChanged)
    {
        var controlPropName = ProcessExpression(controlExpression.Body);
        var objectPropName = ProcessExpression(objectExpression.Body);
        // The Binding is built directly because no ControlBindingsCollection.Add overload takes a
        // ControlUpdateMode, so that mode is set before the binding joins the collection.
        var binding = new Binding(controlPropName, dataSource, objectPropName, formattingEnabled, dataSourceUpdateMode);
        binding.ControlUpdateMode = controlUpdateMode;
        dataBindings.Add(binding);
        return binding;
    }

    private static string ProcessExpression(Expression expression)
    {
        string propName;
        if (expression is MemberExpression)
        {
            propName = ((MemberExpression)expression).Member.Name;
        }
        else if (expression is UnaryExpression)
        {
            // A lambda that returns object wraps a value-type member, such as an int, in a Convert
            // node, so the member sits in the operand. Any other operand, for example a method
            // call, fails this cast with an InvalidCastException.
            propName = ((MemberExpression)((UnaryExpression)expression).Operand).Member.Name;
        }
        else
        {
            // Reached for bodies that are neither a member access nor a conversion, such as a
            // method call like x => x.ToString().
            throw new InvalidOperationException("Unknown expression type error in DataBindingsExtensionMethods.Add<T, K>");
        }

        return propName;
    }
}
