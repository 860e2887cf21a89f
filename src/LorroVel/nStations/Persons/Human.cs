/*
 * Human models one resident: age, gender, marital status, schooling, health, income, home, work
 * and linked units, with a Guid that alone decides equality and hashing. Instances are rebuilt
 * from stored data (age computed from date of birth), generated at random (age, gender and marital
 * status drawn from fixed bands), or created by Family, which then calls Start to derive a date of
 * birth. Update advances the person: it recomputes age and schooling, rolls for death by age or
 * illness, and records what changed in m_UpdateReason, which is cleared at the start of every
 * call, so callers must read it before the next Update. CalculateHappiness averages job,
 * education, housing, recreation and health scores taken from the game's units, and sets
 * m_DiseasePossibility, which can redraw the illness state.
 */
using System;
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using static LorroVel.nStations.DataManagement.GameData;
using LorroVel.nStations.Units;
using UnityEngine;
using static LorroVel.nStations.Controllers.UnitManager;
using static LorroVel.nStations.Persons.Human;
using UnityEngine.UI;

namespace LorroVel.nStations.Persons {
  public class Human {
    public enum DiseasePossibility {
      High = 0,
      Normal = 50,
      Low = 70,
      None = 95
    }
    public enum Genders {
      Male = 0,
      Female = 1
    };

    public enum HappinessComponents {
      Pollution,
      Joy,
      Health,
      Security,
      Fire,
      Food
    }

    public enum IllnessStates {
      Healthy,
      Ill,
      Critical,
    }

    public enum MaritalStatus {
      Single,
      Married,
      Divorced,
      Widow,
    }
    /// <summary>
    /// The values are ordered for comparison in Update and are added to 40 for the education score
    /// when there is no school or house, so Elementary gives 51 and Specialist 90.
    /// </summary>
    public enum Schooling {
      None = 0,
      Baby = 5,
      Kindergarten = 6,
      Elementary = 11,
      Middle = 14,
      High = 18,
      College = 22,
      PostGrad = 25,
      Specialist = 50
    }
    /// <summary>
    /// Filled by Update. m_OldSchooling only means something when the list holds SchoolingAchieved.
    /// </summary>
    public class UpdateReason {
      public UpdateReason() {
        m_Reasons = new List<UpdateReasons>();
      }
      #region Properties

      public List<UpdateReasons> m_Reasons {
        get;
        set;
      }
      public Schooling m_OldSchooling {
        get;
        set;
      }

      #endregion
      #region Methods

      public void Reset() {
        m_Reasons.Clear();
      }

      #endregion
    }

    public enum UpdateReasons {
      None,
      ShouldWorkNow,
      Dead,
      SchoolingAchieved,
      HealthChanged
    }

    /// <summary>
    /// One generator shared by all humans for every random draw in this class.
    /// </summary>
    private static readonly System.Random m_Random = new System.Random();

    public Guid m_Oid;
    public MaritalStatus m_MaritalStatus;
    public Schooling m_Schooling;
    private IllnessStates ill;
    public DateTime m_DoB;

    public int m_Age;
    public bool m_Dead;
    public bool m_Born;
    public Genders m_Gender;
    public BaseUnit m_Work;
    public LiveableUnit m_House;
    public EducationUnit m_School;
    public int m_AptoNumber;
    public Family m_Family;
    public int m_Income;
    public int m_Happiness;
    public int m_SickDays;

    /// <summary>
    /// Values are kept in the range 0 to 100 by the indexer; a component never set reads as 0.
    /// </summary>
    private Dictionary<HappinessComponents, int> _happinessComponents = new Dictionary<HappinessComponents, int>();
    /// <summary>
    /// Holds one unit per group type; AddUnit replaces and RemoveUnit nulls the entry.
    /// </summary>
    public Dictionary<GroupTypes, BaseUnit> m_LinkedUnits { get; } = new Dictionary<GroupTypes, BaseUnit>();
    private DiseasePossibility diseasePossibility = Human.DiseasePossibility.None;

    /// <summary>
    /// Every other constructor chains here, so m_UpdateReason is never null for them.
    /// </summary>
    public Human() {
      m_Dead = false;
      m_Oid = Guid.NewGuid();
      m_UpdateReason = new UpdateReason();
    }


    public Human(HumanPtr h, DateTime currDateTime)
        : this(h.m_Oid, h.m_DoB, h.m_Gender, h.m_MaritalStatus, h.m_Schooling, h.m_Income, currDateTime, h.m_DiseasePossibility, h.m_Ill, h.m_SickDays) {
    }


    /// <summary>
    /// Age counts whole years: born on day 15 of month 6, and 20 years later on day 10 of month 6,
    /// gives 20 - 1 = 19.
    /// </summary>
    public Human(Guid oid, DateTime dob, Genders gender, MaritalStatus maritalStatus, Schooling schooling, int income, DateTime currDateTime, DiseasePossibility diseasePossibility, IllnessStates illness, int sickDays)
        : this() {
      m_Oid = oid;
      m_DoB = dob;
      m_Gender = gender;
      m_MaritalStatus = maritalStatus;
      m_Schooling = schooling;
      m_Income = income;
      m_Age = currDateTime.Year - dob.Year;
      if(currDateTime.Month < dob.Month) m_Age--;
      else if(currDateTime.Month == dob.Month && currDateTime.Day < dob.Day) m_Age--;
      m_Born = true;
      m_Dead = false;
      // Order matters: the disease setter may redraw m_Ill at random, and the m_Ill setter zeroes
      // m_SickDays, so the stored illness and sick days are assigned afterwards to take effect.
      m_DiseasePossibility = diseasePossibility;
      m_Ill = illness;
      m_SickDays = sickDays;
    }

    public Human(BaseUnit workPlace, DateTime currDate)
        : this(currDate) {
      SetWork(workPlace);
    }

    /// <summary>
    /// Chance values divisible by 4 (25 of 100) give Female. Schooling stays at its default and
    /// m_Born stays false until Start is called, so Update does nothing before then.
    /// </summary>
    public Human(DateTime currDate) : this() {
      EstimateAge(currDate);
      int chance = m_Random.Next(100);
      m_Gender = chance % 4 == 0 ? Genders.Female : Genders.Male;
      m_MaritalStatus = CalculateProbMaritalStatus(this);
    }

    public void Start(DateTime currDate) {
      var days = m_Random.Next(0, 364);
      // Subtracting 0 to 363 days and then m_Age years places the birthday so that the age
      // computed later matches m_Age; with age 30 and 100 days, the person was born 30 years and
      // 100 days before currDate.
      m_DoB = currDate.AddDays(-days).AddYears(-m_Age);
      m_Born = true;
    }
    public void Start() {
      // Newborn form: only the age and born flag change; m_DoB keeps whatever it held.
      m_Age = 0;
      m_Born = true;
    }

    public void SetWork(BaseUnit workPlace) {
      // Income is the workplace's base salary, and the human joins the unit's m_Workers.
      m_Income = workPlace.m_BaseSalary;
      m_Work = workPlace;
      workPlace.m_Workers.Add(this);
    }


    /// <summary>
    /// Under 40: draws 98 and 99 give Widow, then a draw below 2.27 times the age gives Married and
    /// one below 3.18 times the age gives Divorced. At age 30 that is Married for 0 to 68, Divorced
    /// for 69 to 95 and Single for 96 and 97.
    /// </summary>
    public static MaritalStatus CalculateProbMaritalStatus(Human human) {
      // Only people older than 18 can marry
      if(human.m_Age < 18) return MaritalStatus.Single;
      if(human.m_Age > 100) return MaritalStatus.Widow;
      if(human.m_Age < 40) {
        var chance = m_Random.Next(100);
        if(chance >= 98) return MaritalStatus.Widow;
        if(chance < 2.2727273f * human.m_Age) return MaritalStatus.Married;
        if(chance < 3.1818182f * human.m_Age) return MaritalStatus.Divorced;
        return MaritalStatus.Single;
      }
      if(human.m_Age < 65) {
        var chance = m_Random.Next(100);
        if(human.m_Gender == Genders.Female) {
          if(chance < 60) return MaritalStatus.Married;
          if(chance < 80) return MaritalStatus.Divorced;
        }
        else {
          if(chance < 70) return MaritalStatus.Married;
          if(chance < 85) return MaritalStatus.Divorced;
        }
        // Integer division: the threshold is 101 for ages 40 to 47 and 98 at age 64, so in this
        // band only age 64 with a draw of 99 returns Widow.
        if(chance > 100 - human.m_Age / 8 + 6) return MaritalStatus.Widow;
        return MaritalStatus.Single;
      }
      var elderChance = m_Random.Next(100);
      // (50 or 70) / 35 is integer 1 or 2. For a female aged 80, 1 * 20 < chance gives Married for
      // draws 21 to 99, and draws 0 to 20 fall through to Widow.
      if((human.m_Gender == Genders.Female ? 50 : 70) / 35 * (100 - human.m_Age) < elderChance) return MaritalStatus.Married;
      if((human.m_Gender == Genders.Female ? 80 : 85) / 35 * (100 - human.m_Age) < elderChance) return MaritalStatus.Divorced;
      if(elderChance > 100 - (100 - human.m_Age) / 7) return MaritalStatus.Single;
      return MaritalStatus.Widow;
    }

    /// <summary>
    /// Next's upper bound is exclusive. Draws 0 to 32 give 18 to 35, 33 to 57 give 37 to 44, 58 to
    /// 84 give 46 to 54, and 85 to 99 give 56 to 59.
    /// </summary>
    private void EstimateAge(DateTime currDate) {
      var chance = m_Random.Next(100);
      if(chance <= 32) m_Age = m_Random.Next(18, 36);
      else if(chance < 58) m_Age = m_Random.Next(37, 45);
      else if(chance < 85) m_Age = m_Random.Next(46, 55);
      else m_Age = m_Random.Next(56, 60);
    }

    /// <summary>
    /// Each nested ternary makes a fresh draw. At age 24: 50% PostGrad, then 80% of the rest is
    /// College (40%), and the remaining 10% is High.
    /// </summary>
    private void CalculateSchooling() {
      if(m_Age <= 5) m_Schooling = Schooling.Baby;
      else if(m_Age <= 6) m_Schooling = Schooling.Kindergarten;
      else if(m_Age <= 11) m_Schooling = Schooling.Elementary;
      else if(m_Age <= 18) m_Schooling = Schooling.High;
      else if(m_Age <= 22) m_Schooling = m_Random.Next(100) < 70 ? Schooling.College : Schooling.High;
      else if(m_Age <= 25) m_Schooling = m_Random.Next(100) < 50 ? Schooling.PostGrad : m_Random.Next(100) < 80 ? Schooling.College : Schooling.High;
      else if(m_Age <= 50) m_Schooling = m_Random.Next(100) < 40 ? Schooling.Specialist : m_Random.Next(100) < 60 ? Schooling.PostGrad : m_Random.Next(100) < 90 ? Schooling.College : Schooling.High;
      else m_Schooling = m_Random.Next(100) < 60 ? Schooling.Specialist : m_Random.Next(100) < 70 ? Schooling.PostGrad : m_Random.Next(100) < 90 ? Schooling.College : Schooling.High;
    }

    /// <summary>
    /// Unset components read 0. Writes are clamped, so setting 130 stores 100 and -5 stores 0.
    /// </summary>
    public int this[HappinessComponents hc] {
      get {
        if(!_happinessComponents.ContainsKey(hc)) return 0;
        return _happinessComponents[hc];
      }
      set {
        if(!_happinessComponents.ContainsKey(hc)) _happinessComponents.Add(hc, Mathf.Clamp(value, 0, 100));
        _happinessComponents[hc] = Mathf.Clamp(value, 0, 100);
      }
    }

    public DiseasePossibility m_DiseasePossibility {
      get { return diseasePossibility; }
      // Acts only on a change. Health is redrawn: healthy if a 0 to 99 draw is at most the Health
      // component, so Health 100 is always healthy and Health 0 is healthy 1% of the time. Under
      // High, an ill result has a further 5% chance of becoming Critical.
      set {
        if(diseasePossibility != value) {
          diseasePossibility = value;
          m_Ill = m_Random.Next(100) <= this[HappinessComponents.Health] ? Human.IllnessStates.Healthy : Human.IllnessStates.Ill;
          if(value == DiseasePossibility.High && m_Ill == Human.IllnessStates.Ill && m_Random.Next(100) < 5)
            m_Ill = Human.IllnessStates.Critical;
        }
      }
    }
    public IllnessStates m_Ill {
      get { return ill; }
      // Any assignment, even of the same state, restarts the sick-day count.
      set {
        m_SickDays = 0;
        ill = value;
      }
    }

    public void AddUnit(BaseUnit baseUnit) {
      if(!m_LinkedUnits.ContainsKey(baseUnit.m_Group))
        m_LinkedUnits.Add(baseUnit.m_Group, baseUnit);
      else m_LinkedUnits[baseUnit.m_Group] = baseUnit;
    }
    public void RemoveUnit(BaseUnit baseUnit) {
      // The entry for the unit's group is set to null rather than removed, whichever unit it held,
      // so readers of m_LinkedUnits may find null values.
      m_LinkedUnits[baseUnit.m_Group] = null;
    }


    /// <summary>
    /// counter counts scored components, scoreSum adds their 0 to 100 scores, and isolated counts
    /// unlocked services that cannot be reached, each costing 10 points from the average.
    /// </summary>
    public int CalculateHappiness(GameManager gameManager) {
      var isolated = 0;
      var counter = 0;
      var scoreSum = 0;

      m_Happiness = 0;
      // Necessities
      // 1. Job
      if(m_ShouldWork) {
        counter += 1;
        // Adults score 100 with a workplace and 0 without.
        scoreSum += m_Work != null ? 100 : 0;
      }
      // 2. Education
      if(m_Schooling != Schooling.Baby) {
        counter += 1;
        var auxSchool = m_School == null || m_House == null ? 40 + (int)m_Schooling : Mathf.RoundToInt(
          gameManager.m_UnitManager.ValidateDistance(m_School, m_House,
          DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[m_School.m_UnitType].m_GoodRange,
          DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[m_School.m_UnitType].m_MaxRange) * m_School.m_OpFactor);
        if(auxSchool > 100) auxSchool = 100;
        scoreSum += auxSchool;
      }
      // 3. Housing
      counter += 1;
      if(m_House != null) {
        int auxHouse;
        // Full score for non-adults, for zero income, or when income does not exceed the house's
        // base salary. Otherwise the whole-number ratio picks the score: income 250 against 100
        // gives 2, so 70.
        if(!m_ShouldWork || m_Income == 0 || m_Income <= m_House.m_BaseSalary) auxHouse = 100;
        else
          switch(m_Income / m_House.m_BaseSalary) // Number of income from rent
          {
            case 0:
            case 1:
              auxHouse = 90;
              break;
            case 2:
              auxHouse = 70;
              break;
            case 3:
              auxHouse = 50;
              break;
            default:
              auxHouse = 30;
              break;
          }
        // With an op factor of 1, a 90 becomes 75; an op factor of 1.2 leaves it unchanged.
        auxHouse = Mathf.RoundToInt(auxHouse * m_House.m_OpFactor / 1.2f);
        if(auxHouse > 100) auxHouse = 100;
        scoreSum += auxHouse;
      }

      // Other components of happiness
      // Recriation
      if(gameManager.m_UnitManager.m_Unlocked.Contains(UnitTypes.RecreationPark)) {
        if(m_House != null && gameManager.m_UnitManager.m_UnitGroups.ContainsKey(GroupTypes.Joy)) {
          var unitsInRange = 0;
          var recAux = 0;
          foreach(var baseUnit in gameManager.m_UnitManager.m_UnitGroups[GroupTypes.Joy]) {
            var recUnit = (JoyUnit)baseUnit;
            // The good range is half the max range, and both scale with the unit's op factor.
            var auxDistToRec = gameManager.m_UnitManager.ValidateDistance(m_House, recUnit, Mathf.RoundToInt(recUnit.m_RecreationSettings.Range * recUnit.m_OpFactor / 2.0f), Mathf.RoundToInt(recUnit.m_RecreationSettings.Range * recUnit.m_OpFactor));
            if(auxDistToRec > 0) {
              var happinessRecAux = Mathf.RoundToInt(gameManager.m_PopulationManager.CalculateHappinessRange(auxDistToRec, recUnit.m_RecreationSettings.MinHappiness, recUnit.m_RecreationSettings.MaxHappiness) * baseUnit.m_OpFactor);
              if(recAux < happinessRecAux) recAux = happinessRecAux;
              unitsInRange += 1;
            }
          }
          if(unitsInRange > 0) {
            // The best single unit's score plus the square of the number of units in range: a best
            // of 60 with 3 units gives 69.
            recAux += Mathf.RoundToInt(Mathf.Pow(unitsInRange, 2));
            if(recAux > 100) recAux = 100;
            counter += 1;
            scoreSum += recAux;
            this[HappinessComponents.Joy] = recAux;
          }
          else
            isolated += 1;
        }
        else
          isolated += 1;
      }

      // Health
      if(gameManager.m_UnitManager.m_Unlocked.Contains(UnitTypes.HealthClinic)) {
        // Health is scored like recreation, but from the clinic distance score itself, with the
        // CommunicationTower increase passed to the distance check.
        if(m_House != null && gameManager.m_UnitManager.m_UnitGroups.ContainsKey(GroupTypes.HealthCare)) {
          var healthAux = 0;
          var unitsInRange = 0;
          // Hospital
          foreach(var baseUnit in gameManager.m_UnitManager.m_UnitGroups[GroupTypes.HealthCare]) {
            var unitSettings = DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[baseUnit.m_UnitType];
            var auxDistToRecovery = gameManager.m_UnitManager.ValidateDistance(m_House, baseUnit,
                Mathf.RoundToInt(unitSettings.m_GoodRange * baseUnit.m_OpFactor),
                Mathf.RoundToInt(unitSettings.m_MaxRange * baseUnit.m_OpFactor),
                gameManager.m_UnitManager.GetIncreaseByUnitType(UnitTypes.CommunicationTower)
                );
            if(auxDistToRecovery > 0) {
              if(auxDistToRecovery > healthAux) healthAux = auxDistToRecovery;
              unitsInRange += 1;
            }
          }
          // Unhealthy
          if(healthAux == 0) {
            // No clinic in range sets High disease possibility and marks isolation; the Health
            // component is then written as 0.
            m_DiseasePossibility = Human.DiseasePossibility.High;
            isolated += 1;
          }
          else {
            healthAux += Mathf.RoundToInt(Mathf.Pow(unitsInRange, 2));
            if(healthAux > 100) healthAux = 100;
            counter += 1;
            scoreSum += healthAux;
            // These assignments redraw illness from the Health component before it is updated
            // below, so the draw uses the previous call's Health value.
            if(healthAux > 95)
              m_DiseasePossibility = Human.DiseasePossibility.None;
            else if(healthAux > 70)
              m_DiseasePossibility = Human.DiseasePossibility.Low;
            else if(healthAux > 50)
              m_DiseasePossibility = Human.DiseasePossibility.Normal;
            else
              m_DiseasePossibility = Human.DiseasePossibility.High;
          }
          this[HappinessComponents.Health] = healthAux;
        }
        else
          isolated += 1;
      }
      else
        m_DiseasePossibility = Human.DiseasePossibility.None;
      // With counter 3, scoreSum 240 and one isolated service: 240 / 3 - 10 = 70.
      var resultingHappiness = counter == 0 ? 50 : Mathf.Max(scoreSum / counter - (isolated * 10), 0);
      // m_Happiness is kept between 1 and 100, while the returned value is unclamped and can be 0.
      m_Happiness = Mathf.Clamp(resultingHappiness, 1, 100);
      return resultingHappiness;
    }

    #region Properties
    public bool m_ShouldWork {
      // Being 18 or older drives the job score, the housing rule and the ShouldWorkNow reason.
      get { return m_Age >= 18; }
    }
    public UpdateReason m_UpdateReason {
      get;
      set;
    }
    #endregion
    #region Methods

    public void Update(DateTime currDateTime) {
      m_UpdateReason.Reset();

      // Unborn humans only have their reasons cleared.
      if(!m_Born) return;

      int newAge = currDateTime.Year - m_DoB.Year;
      // If going back newAge years from today lands before the date of birth, this year's birthday
      // has not come yet.
      if(currDateTime.AddYears(-newAge) < m_DoB) newAge--;
      var oldSchooling = m_Schooling;
      // Schooling is derived from the previous age, because m_Age is updated on the line below, so
      // schooling lags a birthday by one update. A new draw never lowers what was reached.
      CalculateSchooling();
      if(m_Schooling < oldSchooling) m_Schooling = oldSchooling;
      var oldAge = m_Age;
      m_Age = newAge;
      // Over 100 is certain death; from 66 to 100 the chance is (age - 65) * 2 percent, so 30% at
      // age 80.
      if(m_Age > 65) {
        if(m_Age > 100)
          m_Dead = true;
        else if(m_Random.Next(100) < (m_Age - 65) * 2) m_Dead = true;
        if(m_Dead) {
          m_UpdateReason.m_Reasons.Add(UpdateReasons.Dead);
          return;
        }
      }

      if(m_Ill != IllnessStates.Healthy) {
        m_SickDays++;
        // Both draws must pass. At age 50 with 10 sick days: 50% times 1% gives 0.5% when Ill, and
        // 50% times 10% gives 5% when Critical.
        m_Dead = m_Random.Next(100) < m_Age && m_Random.Next(m_Ill == Human.IllnessStates.Critical ? 100 : 1000) < m_SickDays;
        if(m_Dead) {
          m_UpdateReason.m_Reasons.Add(UpdateReasons.Dead);
          return;
        }
      }

      // Raised only on the update where the age crosses 18.
      if(oldAge < 18 && m_ShouldWork) m_UpdateReason.m_Reasons.Add(UpdateReasons.ShouldWorkNow);
      if(m_Schooling != oldSchooling) {
        m_UpdateReason.m_OldSchooling = oldSchooling;
        m_UpdateReason.m_Reasons.Add(UpdateReasons.SchoolingAchieved);
      }
    }


    public override bool Equals(object obj) {
      if(!(obj is Human)) return false;
      return ((Human)obj).m_Oid.Equals(m_Oid);
    }
    public override int GetHashCode() {
      return m_Oid.GetHashCode();
    }
    #endregion

  }
}
