/*
 * Copies objects property by property through reflection and builds copies of lists, binding lists
 * and SelectableList by cloning each element. Values that implement ICloneable are cloned. The
 * single-object Clone pairs source and target properties by their position in GetProperties, which
 * lines up only when both objects have the same type. Collection properties then get their own
 * list instance when the list is shared, and their ICloneable elements are replaced by clones. The
 * collection overloads create a helper instance and call private clone methods that either build a
 * new collection or clear and refill the target.
 */
using Domain.selectable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.service
{
  public class CloneObject<T> where T : new()
  {
    /// <summary>
    /// Fills an existing target in place; the method never assigns a new object to the ref
    /// parameter.
    /// </summary>
    public static void Clone(T source, ref T target)
    {
      var targetProperties = target.GetType().GetProperties();
      var index = 0;
      foreach (var property in source.GetType().GetProperties())
      {
        // Properties whose declared type implements ICloneable get a clone; a null value leaves
        // the target property as it was.
        if (property.PropertyType.GetInterface("ICloneable", true) != null)
        {
          var icp = (ICloneable)property.GetValue(source, null);
          if (icp != null && targetProperties[index].CanWrite)
          {
            targetProperties[index].SetValue(target, icp.Clone(), null);
          }
        }
        else
        {
          // Other values are copied by reference, so at this point a list property is shared
          // between source and target.
          if (targetProperties[index].CanWrite)
          {
            targetProperties[index].SetValue(target, property.GetValue(source, null), null);
          }
        }
        // Collection properties get a second pass after the copy above. Strings are IEnumerable
        // too and come here, but they match neither IList nor IDictionary.
        if (property.PropertyType.GetInterface("IEnumerable", true) != null)
        {
          var ep = (IEnumerable)property.GetValue(source, null);
          var isIList = targetProperties[index].PropertyType.GetInterface("IList", true);
          var isIDictionary = targetProperties[index].PropertyType.GetInterface("IDictionary", true);
          var i = 0;
          if (isIList != null)
          {
            var il = (IList)targetProperties[index].GetValue(target, null);
            // If the target still holds the very list object of the source, a new list of the same
            // runtime type is made and filled with the same elements. This requires a
            // parameterless constructor. Otherwise the existing target list is used.
            if (ep != null && ReferenceEquals(il, ep) && targetProperties[index].CanWrite && ep.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
              il = (IList)Activator.CreateInstance(ep.GetType());
              foreach (var item in ep)
              {
                il.Add(item);
              }
              targetProperties[index].SetValue(target, il, null);
            }
            // Elements that implement ICloneable are then replaced by their clones at the same
            // position, counted by i.
            if (ep != null)
            foreach (var item in ep)
            {
              if (item.GetType().GetInterface("ICloneable", true) != null)
              {
                var icp = (ICloneable)item;
                il[i] = icp.Clone();
              }
              i++;
            }
          }
          else if (isIDictionary != null)
          {
            // Dictionaries keep the instance already on the target; each ICloneable value is
            // replaced by its clone under the same key.
            var id = (IDictionary)targetProperties[index].GetValue(target, null);
            i = 0;
            if (ep != null)
            foreach (DictionaryEntry item in ep)
            {
              if (item.Value.GetType().GetInterface("ICloneable", true) != null)
              {
                var icp = (ICloneable)item.Value;
                id[item.Key] = icp.Clone();
              }
              i++;
            }
          }
        }
        // Keeps the position shared by the source and target property arrays.
        index++;
      }
    }
    /// <summary>
    /// The where clause guarantees a parameterless constructor, which makes the blank target that
    /// the in-place Clone fills.
    /// </summary>
    public static T Clone(T source)
    {
      var retObj = new T();
      Clone(source, ref retObj);
      return retObj;
    }
    /// <summary>
    /// Gives the same result as Clone(List&lt;T&gt;), built with LINQ instead of the private loop.
    /// </summary>
    public static List<T> CloneList(List<T> source)
    {
      return new List<T>(source.Select(c => Clone(c)));
    }

    public static List<T> Clone(List<T> source)
    {
      var co = new Domain.service.CloneObject<T>();
      return co.clone(source);
    }

    public static BindingList<T> Clone(BindingList<T> source)
    {
      var co = new Domain.service.CloneObject<T>();
      return co.clone(source);
    }

    /// <summary>
    /// Works on SelectableItem elements whatever T is.
    /// </summary>
    public static SelectableList Clone(SelectableList source)
    {
      var co = new Domain.service.CloneObject<SelectableItem>();
      return co.clone(source);
    }

    /// <summary>
    /// The target list keeps its identity: it is cleared and then refilled with clones, so a null
    /// target throws.
    /// </summary>
    public static void Clone(List<T> source, ref List<T> target)
    {
      var co = new Domain.service.CloneObject<T>();
      co.clone(source, ref target);
    }

    public static void Clone(BindingList<T> source, ref BindingList<T> target)
    {
      var co = new Domain.service.CloneObject<T>();
      co.clone(source, ref target);
    }

    public static void Clone(SelectableList source, ref SelectableList target)
    {
      var co = new Domain.service.CloneObject<SelectableItem>();
      co.clone(source, ref target);
    }

    private List<T> clone(List<T> source)
    {
      var lst = new List<T>();
      foreach (var item in source)
      {
        lst.Add(Clone(item));
      }
      return lst;
    }

    private BindingList<T> clone(BindingList<T> source)
    {
      var lst = new BindingList<T>();
      foreach (var item in source)
      {
        lst.Add(Clone(item));
      }
      return lst;
    }

    private SelectableList clone(SelectableList source)
    {
      var lst = new SelectableList();
      foreach (SelectableItem item in source)
      {
        lst.Add(CloneObject<SelectableItem>.Clone(item));
      }
      return lst;
    }

    /// <summary>
    /// Clear runs before the loop, so passing the same list as source and target leaves it empty.
    /// </summary>
    private void clone(List<T> source, ref List<T> target)
    {
      target.Clear();

      foreach (var item in source)
      {
        target.Add(Clone(item));
      }
    }

    private void clone(BindingList<T> source, ref BindingList<T> target)
    {
      target.Clear();

      foreach (var item in source)
      {
        target.Add(Clone(item));
      }
    }

    private void clone(SelectableList source, ref SelectableList target)
    {
      target.Clear();

      foreach (SelectableItem item in source)
      {
        target.Add(CloneObject<SelectableItem>.Clone(item));
      }
    }
  }
}
