/*
 * Mirrors a character's special properties from the data tree in ZenraLix.DBRoot.
 * SpecialPropertyManager.Init finds the server branch, attaches an observer to it, and builds a
 * SpecialPropertyList for each of four property types. Each list creates one SpecialProperty per
 * state index, and each property looks up its ":VALUE" leaf once. Values are not stored:
 * SpecialProperty.Value reads the leaf from DBRoot on every access, so it follows the tree's
 * current contents. Reset drops the lists and the observer reference, and RegisterCallback only
 * takes effect after an Init that found the branch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenteDex
{
    public class SpecialProperty
    {
        private int mValueLeaf;
        public Common.SpecialPropertyType mPropertyType;
        public Common.SpecialPropertyStateType mEffectType;
        public string mShowName;

        /// <summary>
        /// Starts with the NB_ enum members as type and state and an empty show name, until Init
        /// replaces them.
        /// </summary>
        public SpecialProperty()
        {
            mPropertyType = Common.SpecialPropertyType.NB_SpecialPropertyType;
            mEffectType = Common.SpecialPropertyStateType.NB_SpecialProperty;
            mShowName = string.Empty;
        }
        public Int32 Value
        {
            get { return ZenraLix.DBRoot.GetInstance().GetValue32(mValueLeaf); }
        }
        public void Init(Common.SpecialPropertyType propertyType, Common.SpecialPropertyStateType propertyEffectType, int valueBranch)
        {
            mEffectType = propertyEffectType;
            mPropertyType = propertyType;

            // The localization key joins the two enum names with an underscore, so type Force with
            // a given state reads the key "Force_" followed by that state's name.
            mShowName = T3StringManager.StringManagerParser.instance().GetStaticStringVal(propertyType + "_" + propertyEffectType);
            // The leaf is resolved only once; later changes in the tree are still seen through
            // Value without calling Init again.
            mValueLeaf = ZenraLix.DBRoot.GetInstance().GetLeaf(valueBranch, ":VALUE");
        }
    }
    /// <summary>
    /// Holds one type's properties in a list where each position equals the state index cast from
    /// the loop counter in Build.
    /// </summary>
    public class SpecialPropertyList
    {
        /// <summary>
        /// Number of states built for the current type. It keeps its earlier value (0 on a new
        /// list) when Build returns early or the type has no case.
        /// </summary>
        public int NB_Property;
        public Common.SpecialPropertyType type;
        private List<SpecialProperty> specialPropertyList;
        public SpecialPropertyList()
        {
            Init();
        }

        public void Init()
        {
            InitCommon();
        }

        public void Reset()
        {
            InitCommon();
        }

        private void InitCommon()
        {
            type = Common.SpecialPropertyType.NB_SpecialPropertyType;
        }

        /// <summary>
        /// Returns without changing type, the list or NB_Property when the branch is invalid. Each
        /// supported type reads child branches named by a prefix plus the index (Force with i = 3
        /// reads "FORCE3"), so child numbering must match the state enum values.
        /// </summary>
        public void Build(int spelProperty, Common.SpecialPropertyType propertyType)
        {
            if (!ZenraLix.DBRoot.CheckBranchNode(spelProperty))
            {
                return;
            }
            ZenraLix.DBRoot dbRoot = ZenraLix.DBRoot.GetInstance();
            type = propertyType;
            // A fresh list replaces any earlier one, so a second Build discards the old properties
            // instead of adding to them; a type with no case leaves it empty.
            this.specialPropertyList = new List<SpecialProperty>();
            switch (propertyType)
            {
                case Common.SpecialPropertyType.Force:
                    {
                        NB_Property = 16;
                        for (int i = 0; i < 16; ++i)
						{
                            SpecialProperty property = new SpecialProperty();
                            property.Init(propertyType, (Common.SpecialPropertyStateType)i, dbRoot.GetBranch(spelProperty, string.Format("FORCE{0}", i)));
                            specialPropertyList.Add(property);
                        }
                    }
                    break;
                case Common.SpecialPropertyType.FendForce:
                    {
                        NB_Property = 18;
                        for (int i = 0; i < 18; ++i)
						{
                            SpecialProperty property = new SpecialProperty();
                            property.Init(propertyType, (Common.SpecialPropertyStateType)i, ZenraLix.DBRoot.GetInstance().GetBranch(spelProperty, string.Format("FENDFORCE{0}", i)));
                            specialPropertyList.Add(property);
                        }
                    }
                    break;
                case Common.SpecialPropertyType.Ignore:
                    {
                        NB_Property = 16;
                        for (int i = 0; i < 16; ++i)
						{
                            SpecialProperty property = new SpecialProperty();
                            property.Init(propertyType, (Common.SpecialPropertyStateType)i, ZenraLix.DBRoot.GetInstance().GetBranch(spelProperty, string.Format("IGNORE{0}", i)));
                            specialPropertyList.Add(property);
                        }
                    }
                    break;
                case Common.SpecialPropertyType.FendControl:
                    {
                        NB_Property = 9;
                        for (int i = 0; i < 9; ++i)
						{
                            SpecialProperty property = new SpecialProperty();
                            property.Init(propertyType, (Common.SpecialPropertyStateType)i, ZenraLix.DBRoot.GetInstance().GetBranch(spelProperty, string.Format("FENDCONTROL{0}", i)));
                            specialPropertyList.Add(property);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// An index past the list, past NB_Property, or below zero gives null instead of indexing.
        /// </summary>
        public SpecialProperty GetProperty(Common.SpecialPropertyStateType type)
        {
            if ((int)type >= specialPropertyList.Count) return null;
            if (type < 0 || (int)type >= NB_Property)
            {
                return null;
            }
            return specialPropertyList[(int)type];
        }
    }
    public class SpecialPropertyManager : Singleton<SpecialPropertyManager>
    {
        private SpecialPropertyList[] mCharacterSpecialProperty;
        private SpecialPropertyDBObserver specialPropertyDBObserver;
        private int specialPropertyRootBranch;

        /// <summary>
        /// Gives null before Init, after Reset, when Init found no branch, or for a type outside 0
        /// to 3.
        /// </summary>
        public SpecialPropertyList GetSpecialPropertyList(Common.SpecialPropertyType type)
        {
            if (mCharacterSpecialProperty == null || (int)type >= mCharacterSpecialProperty.Length)
            {
                return null;
            }
            if (type < 0 || (int)type >= 4)
            {
                return null;
            }
            return mCharacterSpecialProperty[(int)type];
        }

        public void Init()
        {
			//先query，再observer
            specialPropertyRootBranch = ZenraLix.DBRoot.GetInstance().GetServerDBBranch("CHARACTER_INFO:SPECIALPROPERTY");
            // Without the branch, Init leaves no lists and no observer, so GetSpecialPropertyList
            // gives null and RegisterCallback does nothing.
            if (!ZenraLix.DBRoot.CheckBranchNode(specialPropertyRootBranch))
            {
                return;
            }
            specialPropertyDBObserver = new SpecialPropertyDBObserver();
            ZenraLix.DBRoot.GetInstance().AddBranchObserver(specialPropertyRootBranch, specialPropertyDBObserver);

            // Lists are built in enum order, so slot i holds type (SpecialPropertyType)i, which is
            // the index GetSpecialPropertyList uses.
            mCharacterSpecialProperty = new SpecialPropertyList[4];
            for (int i = 0; i < 4; ++i)
            {
                mCharacterSpecialProperty[i] = new SpecialPropertyList();
                mCharacterSpecialProperty[i].Build(specialPropertyRootBranch,(Common.SpecialPropertyType)i);
            }
            
        }

        public void Reset()
        {
            // Drops this class's references, so readers get null and RegisterCallback does nothing
            // until Init runs again.
            mCharacterSpecialProperty = null;
            specialPropertyDBObserver = null;
            specialPropertyRootBranch = 0;
        }

        public void RegisterCallback(SpecialPropertyDBObserver.UpdateChanges OnSpecialPropertyChanged)
        {
            // A callback passed before Init, or after Reset, is not stored anywhere.
            if (specialPropertyDBObserver == null)
            {
                return;
            }

            // The callback is set on the observer that Init registered, so each call replaces the
            // last.
            specialPropertyDBObserver.OnUpdateChanges = OnSpecialPropertyChanged;
        }
    }
}
