/*
 * Abstract base for parameter groups that orders groups by their numeric ID and treats two groups
 * as equal when both ID and name match. Sorting looks only at the ID, so two groups with the same
 * ID but different names sort as equal yet are not equal. The hash combines the same two fields as
 * Equals, so lookups in dictionaries and sets agree with equality.
 */
using System;
using System.Collections.Generic;
using GalraVia.Shared.Enums;

namespace GalraVia.Models.Wpf.Parameters
{
    public abstract class BaseParameterGroupModel : IComparable, IComparable<BaseParameterGroupModel>, IEquatable<BaseParameterGroupModel>
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public virtual bool IsVisible { get { return true; } }
        public ProgramMode ProgramMode { get; set; }
        public long? CustomerAreaId { get; set; }

        #region IComperable

        /// <summary>
        /// Requires a non-null other; only the IDs are compared.
        /// </summary>
        public int CompareTo(BaseParameterGroupModel other) => ID.CompareTo(other.ID);

        /// <summary>
        /// Also accepts a bare int ID, so a sorted collection can be searched by ID. Any other
        /// object, including null, returns 1, which places it before this group.
        /// </summary>
        public int CompareTo(object obj) => obj is BaseParameterGroupModel model ? CompareTo(model) : obj is int id ? ID.CompareTo(id) : 1;


        #endregion

        #region IEquatable 


        public override bool Equals(object obj) => Equals(obj as BaseParameterGroupModel);

        /// <summary>
        /// Name is compared by string content. The null check uses the overloaded != operator,
        /// which is safe because the default comparer handles null itself.
        /// </summary>
        public bool Equals(BaseParameterGroupModel other) => other != null &&
                                                             ID == other.ID &&
                                                             Name == other.Name;

        public override int GetHashCode()
        {
            var hashCode = 1479869798;
            hashCode = hashCode * -1521134295 + ID.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }

        /// <summary>
        /// EqualityComparer default handles a null on either side before it calls Equals, so ==
        /// never recurses into itself.
        /// </summary>
        public static bool operator ==(BaseParameterGroupModel model1, BaseParameterGroupModel model2) => EqualityComparer<BaseParameterGroupModel>.Default.Equals(model1, model2);

        public static bool operator !=(BaseParameterGroupModel model1, BaseParameterGroupModel model2) => !(model1 == model2);

        #endregion
    }
}
