/*
 * Wraps a changed property's name so that handlers can compare it against a property lambda by its
 * resolved member name.
 */
using System;
using System.Linq.Expressions;
using LanriRen.QUALARO.Shared;

namespace LanriRen.QUALARO.Wpf
{
    public class PropertyName
    {
        private string _name;

        internal PropertyName(string name)
        {
            _name = name;
        }

        public bool Equals<T>(Expression<Func<T>> property)
        {
            return LinqAnalyzer.ResolveMember(property).Name.Equals(_name);
        }
    }
}
