/*
 * Family groups humans into parents and children under a Guid that alone decides equality and
 * hashing. The constructor taking a parent and a date builds the rest of the household at random:
 * a partner of the opposite gender and, in about 46 of 100 draws, one to three children. It sets
 * m_Family on each of those members and calls Start on the generated ones so they get a date of
 * birth. DoMarriage and Clear set or clear the m_Family back references, while Remove only edits
 * the lists. m_StillValid reports whether any member is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Persons {
  public class Family {
       /// <summary>
       /// One generator shared by every Family, so consecutive households draw from the same
       /// sequence.
       /// </summary>
       private static readonly System.Random m_Random = new System.Random();
    public Guid m_Oid;

    public List<Human> m_Parents = new List<Human>();
    public List<Human> m_Children = new List<Human>();

    public Family() { m_Oid = Guid.NewGuid(); }
    public Family(Human parent, DateTime currDate) : this() {
      m_Parents.Add(parent);
      parent.m_Family = this;
      // The partner gets the opposite of the given parent's gender.
      var parent2 = new Human() { m_Gender = parent.m_Gender == Human.Genders.Female ? Human.Genders.Male : Human.Genders.Female }; // Gender for a couple
      parent2.m_Family = this;
      parent2.m_MaritalStatus = Human.MaritalStatus.Married;
      var chance = m_Random.Next(100);
      // Partner age by chance 0 to 99: below 50 the same age; 50 to 79 gives parent age minus
      // (chance - 65), so 50 is 15 years older and 79 is 14 younger; 80 to 99 gives parent age
      // minus 2 * (chance - 90), from 20 older to 18 younger. Both results are floored at 18, so
      // parent 30 with chance 70 gives 25.
      parent2.m_Age = chance < 50 ? parent.m_Age : chance < 80 ? Mathf.Max(parent.m_Age - (chance - 65), 18) : Mathf.Max(parent.m_Age - 2 * (chance - 90), 18);
      m_Parents.Add(parent2);
      parent2.Start(currDate);

      chance = m_Random.Next(100);
      if(chance < 46) {
        // Children are at least 18 years younger than the younger parent; parents of 40 and 35
        // give maxAge 17, and child ages are drawn from 0 to 16.
        var maxAge = Mathf.Min(parent.m_Age, parent2.m_Age) - 18;// Children Logical Age

        // Number of Children
        chance = m_Random.Next(10);
        // Next(10) yields 0 to 9: 0 to 5 gives one child (60%), 6 to 8 gives two (30%), 9 gives
        // three (10%).
        var numbOfChildren = chance <= 5 ? 1 : chance <= 8 ? 2 : 3;
        for(var childIndex = 0; childIndex < numbOfChildren; childIndex++) {
          var child = new Human();
          chance = m_Random.Next(100);
          child.m_Age = m_Random.Next(maxAge);
          // Draws 0 to 50 make a boy, so boys are 51 of 100.
          child.m_Gender = chance < 51 ? Human.Genders.Male : Human.Genders.Female;
          m_Children.Add(child);
          child.m_Family = this;
          // Start turns the drawn age into a date of birth relative to currDate.
          child.Start(currDate);
        }
      }
    }
    /// <summary>
    /// Does not set m_Family on the members; m_Oid is a new id, as this() gives.
    /// </summary>
    public Family(List<Human> parents, List<Human> children) : this() {
      m_Parents.AddRange(parents);
      m_Children.AddRange(children);
    }

    /// <summary>
    /// Lists the humans as parents of a new family and marks them married into it.
    /// </summary>
    public static Family DoMarriage(params Human[] parents) {
      // Only the back reference moves; any earlier Family still keeps these humans in its own
      // lists.
      var family = new Family();
      foreach(var human in parents) {
        family.m_Parents.Add(human);
        human.m_Family = family;
        human.m_MaritalStatus = Human.MaritalStatus.Married;
      }
      return family;
    }

    public override bool Equals(object obj) {
      if(!(obj is Family)) return false;
      return ((Family)obj).m_Oid.Equals(m_Oid);
    }
    public override int GetHashCode() {
      return m_Oid.GetHashCode();
    }

    /// <summary>
    /// Parents are checked first. The human's m_Family still points here afterwards.
    /// </summary>
    public void Remove(Human human) {
      if(m_Parents.Contains(human)) m_Parents.Remove(human);
      else if(m_Children.Contains(human)) m_Children.Remove(human);
    }

    public void Clear() {
      // Back references are cleared before the lists are emptied, because once the lists are
      // cleared the members can no longer be reached.
      foreach(var parent in m_Parents) {
        parent.m_Family = null;
      }
      foreach(var child in m_Children) {
        child.m_Family = null;
      }
      m_Parents.Clear();
      m_Children.Clear();
    }
    #region Properties

    public bool m_StillValid {
      // True while at least one parent or child remains.
      get { return !(m_Parents.Count + m_Children.Count <= 0); }
    }

    #endregion

  }
}
