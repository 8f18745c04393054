/*
 * Copies matching properties from a TIn object into a new TOut. An expression tree is built and
 * compiled once for each type pair, and Trans then reuses that delegate.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

public static class TransObject<TIn, TOut>
{
    /// <summary>
    /// The static initializer runs once for each closed TIn/TOut pair, so every pair has its own
    /// compiled delegate.
    /// </summary>
    private static readonly Func<TIn, TOut> cache = GetFunc();

    private static Func<TIn, TOut> GetFunc()
    {
        ParameterExpression parameterExpression = Expression.Parameter(typeof(TIn), "p");
        System.Collections.Generic.List<MemberBinding> memberBindingList = new System.Collections.Generic.List<MemberBinding>();

        foreach (var item in typeof(TOut).GetProperties())
        {
            // Read-only TOut properties are left at their default value.
            if (!item.CanWrite)
                continue;

            // Each writable TOut property needs a readable TIn property with the same name and an
            // assignable type, or building the delegate throws during type initialization.
            MemberExpression property = Expression.Property(parameterExpression, typeof(TIn).GetProperty(item.Name));
            MemberBinding memberBinding = Expression.Bind(item, property);
            memberBindingList.Add(memberBinding);
        }

        // Expression.New needs TOut to have a public parameterless constructor.
        MemberInitExpression memberInitExpression = Expression
            .MemberInit(Expression.New(typeof(TOut)), memberBindingList.ToArray());
        Expression<Func<TIn, TOut>> lambda = Expression
            .Lambda<Func<TIn, TOut>>(memberInitExpression, new ParameterExpression[] { parameterExpression });

        //p=>new TOut{ 属性名=p.属性名,属性名=p.属性,属性名=p.属性,.... }

        return lambda.Compile();
    }

    /// <summary>
    /// For a TIn with Name "a" and Id 3, the result is a new TOut whose Name is "a" and Id is 3.
    /// </summary>
    public static TOut Trans(TIn tIn)
    {
        return cache(tIn);
    }
}
