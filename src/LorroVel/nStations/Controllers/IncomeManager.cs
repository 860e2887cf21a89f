/*
 * Keeps a balance of income minus summed per-group expenses and writes it to a UI text about twice
 * a second. Callers push a full Expenses snapshot, which is copied in under locks and totalled,
 * and push income as a single figure. Awake must run before UpdateExpenses, since it creates
 * m_Expenses.
 */
using LorroVel.nStations.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace LorroVel.nStations.Controllers {
  public class IncomeManager : MonoBehaviour {
    /// <summary>
    /// Holds one entry per GroupTypes value, each starting at zero, so CopyFrom and Reset can index
    /// every group without missing keys.
    /// </summary>
    public class Expenses : Dictionary<UnitManager.GroupTypes, int> {
      public Expenses() {
        foreach (UnitManager.GroupTypes groupType in Enum.GetValues(typeof(UnitManager.GroupTypes))) {
          this.Add(groupType, 0);
        }
      }

      public void CopyFrom(Expenses expenses) {
        // Locks the source first, then this instance, and holds both for the whole copy.
        lock (expenses) {
          lock (this) {
            foreach (UnitManager.GroupTypes groupType in Enum.GetValues(typeof(UnitManager.GroupTypes))) {
              this[groupType] = expenses[groupType];
            }
          }
        }
      }

      public void Reset() {
        lock (this) {
          foreach (UnitManager.GroupTypes groupType in Enum.GetValues(typeof(UnitManager.GroupTypes))) {
            this[groupType] = 0;
          }
        }
      }
    }

    public Expenses m_Expenses { get; set; }
    public int m_TotalExpenses { get; set; }
    public int m_TotalIncome { get; set; }
    public float m_AccumulTime { get; set; }
    public const int FACTOR = 30;
    public UnityEngine.UI.Text m_BalanceText;

    void Awake() {
      m_Expenses = new Expenses();
      m_TotalExpenses = 0;
      m_AccumulTime = 0;
    }

    void Update() {
      m_AccumulTime += Time.deltaTime;
      // At 60 frames per second this passes about every 31 frames; resetting to 0 drops the
      // overshoot.
      if (m_AccumulTime > 0.5f) {
        m_AccumulTime = 0;
        m_BalanceText.text = Balance.ToString();
      }
    }

    public void UpdateExpenses(Expenses expenses) {
      m_Expenses.CopyFrom(expenses);
      int totalExpenses = 0;
      foreach (int expense in m_Expenses.Values) {
        totalExpenses += expense;
      }
      m_TotalExpenses = totalExpenses;
    }

    public void UpdateIncome(int income) {
      m_TotalIncome = income;
    }

    public int Balance {
      get {
        return Mathf.RoundToInt(m_TotalIncome - m_TotalExpenses);
      }
    }
  }
}
