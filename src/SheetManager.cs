/*
 * Turns sheet XML into typed sheet objects by reflection and caches them by id. A lookup by name
 * goes through the sheet index to an id. GetSheetByID takes the element from FileDBManager, or
 * else from the in-memory container, and picks the class named in its class attribute. Fill then
 * copies attributes and child elements into the matching fields and writable properties. Failed
 * builds are cached as null too, so each id is built at most once until Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using FenteDex;
using T3Sheets;

/// <summary>
/// Builds sheets on first use from the loaded sheet data and keeps them by id. A sheet's id comes
/// from the sheet index, its class and values from its &lt;sheet&gt; element: each attribute sets
/// the member of that name (lists comma separated, a SheetID member takes a sheet name), each
/// child element fills one object of the member named by its tag (one element per list entry).
/// Unknown ids and names, and rows with a value that does not parse, give null.
/// </summary>
public class SheetManager : Singleton<SheetManager>
{
    Dictionary<uint, EntitySheet> mSheets = new Dictionary<uint, EntitySheet>();

    public void Init()
    {
        mSheets.Clear();
    }

    public void Clear()
    {
        mSheets.Clear();
    }

    public EntitySheet GetSheetByID(uint id)
    {
        EntitySheet sheet = null;
        // Id 0, which the index returns for an unknown name, returns null at once without being
        // cached.
        if (id == 0 || mSheets.TryGetValue(id, out sheet))
        {
            return sheet;
        }
        string name = Singleton<SheetIndexManager>.GetInstance().GetName(id);
        // FileDBManager is asked first; the container is used only when it returns null.
        XmlElement elem = FileDBManager.GetInstance().GetSheet(name) ?? Singleton<SheetByteContainer>.GetInstance().GetSheet(name);
        sheet = elem == null ? null : Build(elem, id, name);
        mSheets[id] = sheet;
        return sheet;
    }

    public EntitySheet GetSheetByName(string name)
    {
        return GetSheetByID(Singleton<SheetIndexManager>.GetInstance().GetID(name));
    }

    /// <summary>
    /// Every sheet whose name ends in the type's extension (ACTIVITY: ".activity").
    /// </summary>
    public List<EntitySheet> GetAllSheets(Common.SheetType type)
    {
        // The extension is the type's name in lower case with a leading dot, so a name ending in
        // ".ACTIVITY" does not match.
        string ext = "." + type.ToString().ToLowerInvariant();
        List<EntitySheet> list = new List<EntitySheet>();
        foreach (string name in Singleton<SheetIndexManager>.GetInstance().Names)
        {
            // Each match is built on the spot, so this call builds every sheet of the type that is
            // not yet cached.
            if (name.EndsWith(ext))
            {
                EntitySheet sheet = GetSheetByName(name);
                if (sheet != null)
                {
                    list.Add(sheet);
                }
            }
        }
        return list;
    }

    public ItemSheet GetItemSheet(uint id) { return GetSheetByID(id) as ItemSheet; }
    public ItemSheet GetItemSheet(string name) { return GetSheetByName(name) as ItemSheet; }
    public ActivitySheet GetActivitySheet(uint id) { return GetSheetByID(id) as ActivitySheet; }
    public ActivitySheet GetActivitySheet(string name) { return GetSheetByName(name) as ActivitySheet; }
    public DungeonSheet GetDungeonSheet(uint id) { return GetSheetByID(id) as DungeonSheet; }
    public DungeonSheet GetDungeonSheet(string name) { return GetSheetByName(name) as DungeonSheet; }
    public BrickSheet GetBrickSheet(uint id) { return GetSheetByID(id) as BrickSheet; }
    public MagicWeaponSheet GetMagicWeaponSheet(uint id) { return GetSheetByID(id) as MagicWeaponSheet; }
    public MagicWeaponSheet GetMagicWeaponSheet(string name) { return GetSheetByName(name) as MagicWeaponSheet; }
    public FestActivitySheet GetFestActivitySheet(uint id) { return GetSheetByID(id) as FestActivitySheet; }
    public NpcSheet GetNpcSheet(string name) { return GetSheetByName(name) as NpcSheet; }
    public RankRewardSheet GetRankRewardSheet(string name) { return GetSheetByName(name) as RankRewardSheet; }
    public CallPetListSheet GetCallPetListSheet(string name) { return GetSheetByName(name) as CallPetListSheet; }
    public ItemListSheet GetItemListSheet(string name) { return GetSheetByName(name) as ItemListSheet; }
    public ExchangeSheetList GetExchangeListSheet(string name) { return GetSheetByName(name) as ExchangeSheetList; }
    public GemRuleSheet GetGemRuleSheet() { return GetSheetByName("gem.gem_rule") as GemRuleSheet; }
    public AnimationFxSetSheet GetAnimationFxSetSheet(string name) { return GetSheetByName(name) as AnimationFxSetSheet; }
    public PhraseSheet GetPhraseSheet(string name) { return GetSheetByName(name) as PhraseSheet; }
    public InspireListSheet GetInspireListSheet(string name) { return GetSheetByName(name) as InspireListSheet; }

    EntitySheet Build(XmlElement elem, uint id, string name)
    {
        // The class attribute names a type in the T3Sheets namespace of the assembly that holds
        // EntitySheet. A type there that does not derive from EntitySheet is refused.
        Type type = typeof(EntitySheet).Assembly.GetType("T3Sheets." + elem.GetAttribute("class"));
        if (type == null || !typeof(EntitySheet).IsAssignableFrom(type))
        {
            UnityEngine.Debug.LogError("sheet " + name + ": unknown class " + elem.GetAttribute("class"));
            return null;
        }
        EntitySheet sheet = (EntitySheet)Activator.CreateInstance(type);
        try
        {
            // Reflection wraps exceptions thrown inside setters, hence the inner exception in the
            // log. Any failure drops the whole sheet.
            Fill(sheet, elem);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError("sheet " + name + ": " + (ex.InnerException ?? ex).Message);
            return null;
        }
        // Set after Fill, so any sheetID attribute or child in the data is overwritten by the
        // index name and id.
        SetMember(sheet, "sheetID", MakeSheetID(FindMemberType(type, "sheetID"), name, id));
        return sheet;
    }

    static void Fill(object obj, XmlElement elem)
    {
        Type type = obj.GetType();
        // Attributes with no matching field or writable property are ignored.
        foreach (XmlAttribute attr in elem.Attributes)
        {
            Type memberType = FindMemberType(type, attr.Name);
            if (memberType != null)
            {
                SetMember(obj, attr.Name, Convert(attr.Value, memberType));
            }
        }
        // Children of the same list member are gathered across the whole element, so they need not
        // be adjacent. Each list is set once at the end.
        Dictionary<string, IList> lists = new Dictionary<string, IList>();
        foreach (XmlNode node in elem.ChildNodes)
        {
            XmlElement child = node as XmlElement;
            Type memberType = child == null ? null : FindMemberType(type, child.Name);
            if (memberType == null)
            {
                continue;
            }
            // A member that is not an array or List gets one object filled from the child. A
            // second child with the same name replaces that object.
            Type itemType = ItemType(memberType);
            if (itemType == null)
            {
                object value = Activator.CreateInstance(memberType);
                Fill(value, child);
                SetMember(obj, child.Name, value);
                continue;
            }
            IList list;
            if (!lists.TryGetValue(child.Name, out list))
            {
                list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                lists[child.Name] = list;
            }
            // Plain item types take the child's text, so the children <level>3</level> and
            // <level>4</level> of an int[] member named level give {3, 4}. Other item types become
            // new objects filled from the child's own attributes and children.
            bool plain = itemType == typeof(string) || itemType.IsPrimitive || itemType.IsEnum;
            object item = plain ? Convert(child.InnerText, itemType) : Activator.CreateInstance(itemType);
            if (!plain)
            {
                Fill(item, child);
            }
            list.Add(item);
        }
        foreach (KeyValuePair<string, IList> pair in lists)
        {
            SetMember(obj, pair.Key, ToMemberType(pair.Value, FindMemberType(type, pair.Key)));
        }
    }

    static Type ItemType(Type type)
    {
        // Arrays and List<T> count as lists; other generic collections do not.
        if (type.IsArray)
        {
            return type.GetElementType();
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return type.GetGenericArguments()[0];
        }
        return null;
    }

    static object ToMemberType(IList list, Type memberType)
    {
        if (!memberType.IsArray)
        {
            // A List member receives the list object built here.
            return list;
        }
        Array array = Array.CreateInstance(memberType.GetElementType(), list.Count);
        list.CopyTo(array, 0);
        return array;
    }

    static object Convert(string value, Type type)
    {
        if (type == typeof(string))
        {
            return value;
        }
        if (type.IsEnum)
        {
            // Names are matched ignoring case, and a number string also parses, since Enum.Parse
            // accepts numeric text.
            return Enum.Parse(type, value, true);
        }
        if (type == typeof(bool))
        {
            // Only "1" or "true" in any case are true; every other text, "yes" included, is false.
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
        if (type.IsPrimitive)
        {
            // Uses the invariant culture, so "1.5" reads the same on every device. Text that does
            // not fit throws and drops the sheet.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        Type itemType = ItemType(type);
        if (itemType != null)
        {
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            // Empty parts are dropped and each part is trimmed, so "1, 2,,3" gives 1, 2 and 3.
            foreach (string part in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(Convert(part.Trim(), itemType));
            }
            return ToMemberType(list, type);
        }
        // Any other type is taken as a sheet reference by name; an unknown name gets id 0.
        return MakeSheetID(type, value, Singleton<SheetIndexManager>.GetInstance().GetID(value));
    }

    /// <summary>
    /// A SheetID (or any object with Name and ID members) for the sheet of that name.
    /// </summary>
    static object MakeSheetID(Type type, string name, uint id)
    {
        // Returns null when the member does not exist, so nothing is set.
        if (type == null)
        {
            return null;
        }
        object sheetId = Activator.CreateInstance(type);
        SetMember(sheetId, "Name", name);
        // The uint id is converted to whatever type the ID member has.
        SetMember(sheetId, "ID", System.Convert.ChangeType(id, FindMemberType(type, "ID")));
        return sheetId;
    }

    /// <summary>
    /// DeclaredOnly is combined with the base-type loop below to walk the hierarchy by hand, which
    /// also reaches private members of base classes.
    /// </summary>
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static Type FindMemberType(Type type, string name)
    {
        // The most derived declaration wins. At each level a field is preferred over a property,
        // and read-only properties are skipped.
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Flags);
            if (field != null)
            {
                return field.FieldType;
            }
            PropertyInfo prop = type.GetProperty(name, Flags);
            if (prop != null && prop.CanWrite)
            {
                return prop.PropertyType;
            }
        }
        return null;
    }

    static void SetMember(object obj, string name, object value)
    {
        // Walks the hierarchy the same way as FindMemberType, so the member found there is the one
        // set here. A missing member is silently ignored.
        for (Type type = obj.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Flags);
            if (field != null)
            {
                field.SetValue(obj, value);
                return;
            }
            PropertyInfo prop = type.GetProperty(name, Flags);
            if (prop != null && prop.CanWrite)
            {
                prop.SetValue(obj, value, null);
                return;
            }
        }
    }
}
