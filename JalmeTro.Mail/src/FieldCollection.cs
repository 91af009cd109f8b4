/*
 * Keeps an ordered list of name/value fields in a growable array, allowing duplicate names and
 * comparing names case-insensitively under the invariant culture. Every change goes through
 * Insert, RemoveAt, Clear or an indexer setter. Each of these raises WillChange before touching
 * the array and Changed afterwards, so subclasses can hook OnWillChange, OnChanged or Validate.
 * Lookup by name returns the first match, and NthIndexOf walks matches forward or backward. The
 * string indexer's setter collapses all fields of one name into a single field or removes them.
 */
using System;
using System.Collections;
using System.Globalization;
using JalmeTro.Testing;

namespace JalmeTro.Mail {
  public class FieldCollection : ICollection {
    private Field[] _fields;
    private int _count;
    
    public FieldCollection() : this(0) {
    }

    private object _syncroot = new object();

    public FieldCollection(int capacity) {
      // A non-positive capacity falls back to 16, so the array is never empty and Grow's doubling
      // always adds room.
      _fields = new Field[capacity<=0? 16: capacity];
    }

    public FieldCollection(params string[] namesAndValues) {
      // Sizes the array at one slot per name/value pair: six strings give capacity 3, while fewer
      // than two strings fall back to 16.
      _fields = new Field[namesAndValues.Length<2? 16: namesAndValues.Length/2];
      AddRange(namesAndValues);
    }
    
    [TestCase(7)]
    private static void TestCtorStringArray() {
      FieldCollection fc = new FieldCollection(new []{"From", "john@example.com", "To", "jane@example.com", "Subject", "Nothing in particular"});
      Test.Eq(3, fc.Count);
      Test.Eq("From", fc[0].Name);
      Test.Eq("john@example.com", fc[0].Value);
      Test.Eq("To", fc[1].Name);
      Test.Eq("jane@example.com", fc[1].Value);
      Test.Eq("Subject", fc[2].Name);
      Test.Eq("Nothing in particular", fc[2].Value);
    }

    public event EventHandler WillChange;
    
    protected virtual void OnWillChange() {
      if(WillChange!=null) {
        WillChange(this, EventArgs.Empty);
      }
    }
    
    public event EventHandler Changed;
    
    protected virtual void OnChanged() {
      if(Changed!=null) {
        Changed(this, EventArgs.Empty);
      }
    }

    public void CopyTo(Array array, int index) {
      for(var i = 0; i < Count; i++) {
        array.SetValue(this[i], index+i);
      }
    }
    
    /// <summary>
    /// All fields are validated before any is added, so a rejected field leaves this collection
    /// untouched. The check used is this collection's own, possibly overridden, Validate. Each Add
    /// then raises its own pair of events.
    /// </summary>
    public void AddRange(FieldCollection fields) {
      for(int i = 0, e = fields.Count; i<e; i++) {
        Validate(fields[i]);
      }
      for(int i = 0, e = fields.Count; i<e; i++) {
        Add(fields[i]);
      }
    }
    
    public void AddRange(params string[] namesAndValues) {
      if(namesAndValues==null) {
        throw new ArgumentNullException("namesAndValues");
      }
      if(namesAndValues.Length%2!=0) {
        throw new ArgumentException("There must be an even number of parameters.", "namesAndValues");
      }
      // i indexes the name and j the value right after it, so {"A","1","B","2"} gives the pairs
      // (0,1) and (2,3).
      var i = 0; 
      for(int j = 1, e = namesAndValues.Length; j<e; j+=2) {
        Add(new Field(namesAndValues[i], namesAndValues[j]));
        i+=2;
      }
    }

    //ICollection -------------------------------------------------------------
    public int Count {
      get {
        return _count;
      }
    }

    bool ICollection.IsSynchronized {
      get {
        return false;
      }
    }

    object ICollection.SyncRoot {
      get {
        return _syncroot;
      }
    }

    //IList -------------------------------------------------------------------
    public int Add(Field value) {
      Insert(_count, value);
      return _count-1;
    }
    
    public void RemoveAt(int index) {
      OnWillChange();
      // Shifts later fields one slot left over the removed one before the count drops.
      for(int i = index, e = _count-1; i<e; i++) {
        _fields[i] = _fields[i+1];
      }
      _count--;
      OnChanged();
    }

    public void Insert(int index, string name, string value) {
      Insert(index, new Field(name, value));
    }

    private void Grow() {
      // NB: no locking
      Field[] f = new Field[_fields.Length * 2];
      for(int i = 0, e = _count; i<e; i++) {
        f[i] = _fields[i];
      }
      _fields = f;
    }

    /// <summary>
    /// Validation runs before WillChange, so a rejected field raises no events. When the array is
    /// full it doubles first. Fields from index onward then shift right starting at the end, so
    /// none is overwritten.
    /// </summary>
    public void Insert(int index, Field value) {
      Validate(value);
      OnWillChange();
      if(_count == _fields.Length) {
        Grow();
      }
      for(var i = _count-1; i>=index; i--) {
        _fields[i+1] = _fields[i];
      }
      _fields[index] = value;
      _count++;
      OnChanged();
    }

    protected virtual void Validate(Field value) {
      if(value.Name == null) {
        throw new ArgumentNullException("Field name must not be null.");
      }
      if(value.Value == null) {
        throw new ArgumentNullException("Field value must not be null.");
      }
    }

    //IEnumerable -------------------------------------------------------------
    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
    
    public Enumerator GetEnumerator() {
      return new Enumerator(this);
    }

    /// <summary>
    /// Reads the owning collection by position on each access, so changes made while enumerating
    /// are seen; MoveNext compares against the current Count.
    /// </summary>
    public sealed class Enumerator : IEnumerator {
      private FieldCollection _mom;
      private int _pos = -1;
      
      internal Enumerator(FieldCollection mom) {
        _mom = mom;
      }
      
      public Field Current {
        get {
          return _mom[_pos];
        }
      }

      object IEnumerator.Current {
        get {
          return _mom[_pos];
        }
      }

      public string Name {
        get {
          return _mom[_pos].Name;
        }
      }

      public string Value {
        get {
          return _mom[_pos].Value;
        }
      }

      public bool MoveNext() {
        return ++_pos < _mom.Count;
      }

      void IEnumerator.Reset() {
        _pos = -1;
      }
    }

    //  named access ----------------------------------------------------------
    public void Add(string name, string value) {
      Add(new Field(name, value));
    }
    
    public void Clear() {
      OnWillChange();
      Array.Clear(_fields, 0, _count);
      _count = 0;
      OnChanged();
    }


    public bool Contains(string name) {
      return !(NthIndexOf(name, 0, 0)==-1);
    }
    
    public int IndexOf(string name) {
      return NthIndexOf(name, 0, 0);
    }

    /// <summary>
    /// A non-negative nth scans forward from start and skips nth earlier matches. A negative nth
    /// scans backward from start, where -1 is the nearest match at or before start and -2 the one
    /// before it. With A at 0 and 2, NthIndexOf("A", 1, 0) is 2 and NthIndexOf("A", -2, 2) is 0. No
    /// qualifying match gives -1.
    /// </summary>
    public int NthIndexOf(string name, int nth, int start) {
      int i, j;
      if(nth>=0) {
        for(i = start; i < Count; i++) {
          var field = this[i];
          if(NamesEqual(field.Name, name)) {
            if(nth==0) {
              return i;
            } else {
              --nth;
            }
          }
        }
      } else {
        for(j = start; j>=0; j--) {
          if(NamesEqual(this[j].Name, name)) {
            if(nth==-1) {
              return j;
            } else {
              ++nth;
            }
          }
        }
      }
      return -1;
    }

    [TestCase(9)]
    private void TestNthIndexOfStringIntInt() {
      Add("A", "B");
      Add("B", "C");
      Add("A", "D");
      Test.Eq(0, NthIndexOf("A", 0, 0));
      Test.Eq(2, NthIndexOf("A", 1, 0));
      Test.Eq(-1, NthIndexOf("A", 2, 0));
      Test.Eq(2, NthIndexOf("A", 0, 1));
      Test.Eq(-1, NthIndexOf("A", 1, 1));
      Test.Eq(-1, NthIndexOf("A", 2, 1));
      Test.Eq(2, NthIndexOf("A", 0, 2));
      Test.Eq(-1, NthIndexOf("A", 1, 2));
      Test.Eq(-1, NthIndexOf("A", 2, 2));
    }
    
    public Field this[int index] {
      get {
        return _fields[index];
      }
      set {
        // Assigning at index _count appends through Insert; any other index replaces in place
        // after validation.
        if(index==_count) {
          Insert(index, value);
        } else {
          Validate(value);
          OnWillChange();
          _fields[index] = value;
          OnChanged();
        }
      }
    }

    public string this[string name] {
      get {
        for(var i = 0; i < _count; i++) {
          if(NamesEqual(name, _fields[i].Name)) {
            return _fields[i].Value;
          }
        }
        return null;
      }
      // A non-null value replaces the first field with this name and removes every later one,
      // while null removes them all. With Foo=1, Baz=2, Foo=3, Bar=4, setting "FOO" to "5" leaves
      // Foo=5, Baz=2, Bar=4.
      set {
        OnWillChange();
        var i = 0;
        if(value!=null) {
          Validate(new Field(name, value));
          for(; i < _count; i++) {
            if(NamesEqual(_fields[i].Name, name)) {
              break;
            }
          }
          // With no match, the new field goes at position _count and i moves one past it. The
          // compaction below then scans nothing, and _count grows by one.
          if(i==_count) {
            if(_count == _fields.Length) {
              Grow();
            }
            _fields[i++] = new Field(name, value);
          } else if(value!=null) {
            _fields[i++] = new Field(name, value);
          }
        }
        // j is the compaction write position: entries from i on are kept only when their name
        // differs, keeping the array dense.
        var j = i;
        for(; i < _count; i++) {
          if(!NamesEqual(_fields[i].Name, name)) {
            _fields[j++] = _fields[i];
          }
        }
        _count = j;
        OnChanged();
      }
    }

    private static bool NamesEqual(string nameA, string nameB) {
      return String.Compare(nameA, nameB, true, CultureInfo.InvariantCulture) == 0;
    }
    
    [TestCase(12)]
    private void TestStringIndexer() {
      Test.Eq(null, this["A"]);
      this["A"] = "B";
      Test.Eq("B", this["A"]);
      this["A"] = "C";
      Test.Eq("C", this["A"]);
      this["A"] = null;
      Test.Eq(null, this["A"]);
      Clear();
      this["Foo"] = "1";
      this["Baz"] = "2";
      Add("Foo", "3");
      this["Bar"] = "4";
      Test.Eq(4, Count);
      Test.Eq("1", this["foo"]);
      Test.Eq("3", this[NthIndexOf("foo", 1, 0)].Value);
      this["FOO"] = "5";
      Test.Eq("5", this["fOo"]);
      Test.Eq(3, Count);
      this["baz"] = null;
      Test.Eq(2, Count);
      this["foo"] = null;
      Test.Eq(1, Count);
      this["bar"] = null;
      Test.Eq(0, Count);
    }

    /// <summary>
    /// Clear runs first, so if validation in AddRange throws, the collection ends up empty.
    /// </summary>
    public void CopyFrom(FieldCollection fields) {
      Clear();
      AddRange(fields);
    }


  }
}
