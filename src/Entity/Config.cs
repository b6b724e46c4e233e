/*
 * Holds configuration parameters. Each ConfigParam carries a title, several typed value slots and
 * references to a ConfigCategory, a ConfigParamValueType and an AppUser. The two smaller classes
 * are Id-and-title records that a parameter points to. All three classes compare and hash by Id
 * only, so neither the values nor the linked objects affect equality.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class ConfigParam
    {
        protected int _Id;
        private string _Title;
        private string _StringValue;
        /// <summary>
        /// RealValue and LongValue are nullable, so null can stand for an unset slot. BoolValue is
        /// a plain bool and reads false until assigned.
        /// </summary>
        private double? _RealValue;
        private bool _BoolValue;
        private int? _LongValue;
        
        /// <summary>
        /// These objects are held by reference. Equals and GetHashCode ignore them, so two
        /// parameters with the same Id match even when their category, value type or user differ.
        /// </summary>
        private ConfigCategory _ConfigCategory;
        private ConfigParamValueType _ConfigValueType;
        private AppUser _AppUser;

        /// <summary>
        /// This is only a stored flag. No setter in this class checks it, so StringValue and the
        /// other slots stay writable whatever its value.
        /// </summary>
        private bool _IsReadOnly;
        
        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public virtual string StringValue
        {
            get { return _StringValue; }
            set { _StringValue = value; }
        }

        public virtual double? RealValue
        {
            get { return _RealValue; }
            set { _RealValue = value; }
        }

        public virtual bool BoolValue
        {
            get { return _BoolValue; }
            set { _BoolValue = value; }
        }

        public virtual int? LongValue
        {
            get { return _LongValue; }
            set { _LongValue = value; }
        }

        public virtual ConfigCategory ConfigCategory
        {
            get { return _ConfigCategory; }
            set { _ConfigCategory = value; }
        }

        public virtual ConfigParamValueType ConfigValueType
        {
            get { return _ConfigValueType; }
            set { _ConfigValueType = value; }
        }

        public virtual AppUser AppUser
        {
            get { return _AppUser; }
            set { _AppUser = value; }
        }

        public virtual bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set { _IsReadOnly = value; }
        }
        /// <summary>
        /// Only Id is compared, through the static object.Equals on boxed ints. For example, two
        /// params with Id 5 and StringValue "a" and "b" are equal.
        /// </summary>
        protected bool Equals(ConfigParam entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ConfigParam);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }

    /// <summary>
    /// An Id and title pair referenced through ConfigParam.ConfigCategory. It uses the same Id-only
    /// equality and hash, so renaming a category does not change what it matches.
    /// </summary>
    [Serializable]
    public class ConfigCategory
    {
        protected int _Id;
        private string _Title;
        
        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        protected bool Equals(ConfigCategory entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ConfigCategory);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }

    /// <summary>
    /// An Id and title pair with the same Id-only equality. Nothing in these classes ties it to
    /// which value slot of a ConfigParam is filled.
    /// </summary>
    [Serializable]
    public class ConfigParamValueType
    {
        protected int _Id;
        private string _Title;
        
        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        protected bool Equals(ConfigParamValueType entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ConfigParamValueType);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }
}
