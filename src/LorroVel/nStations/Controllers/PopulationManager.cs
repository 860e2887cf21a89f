/*
 * Simulates a city's population month by month as a Unity component. It keeps every human in role
 * lists (single, homeless, unemployed, waiting for school or for a unit group) and moves humans
 * between those lists as their state changes. Update runs only while the GameManager simulation
 * runs and the manager is not paused. It holds marriages once each January, spreads each month's
 * births over its days and runs them as each day arrives, then updates the current month's humans
 * one bucket per frame. The first bucket of a month also refreshes the happiness averages and runs
 * RedistributeOccupations, which fills open jobs, school seats, apartments and other unit capacity
 * from the waiting lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static LorroVel.nStations.DataManagement.GameData;
using LorroVel.nStations.GUI;
using LorroVel.nStations.Persons;
using LorroVel.nStations.Units;
using UnityEngine;

namespace LorroVel.nStations.Controllers
{
	public class PopulationManager : MonoBehaviour
	{
		/// <summary>
		/// Each value is the upper bound of its state: a happiness gets the first state whose value
		/// is at or above it, so 30 is Dull and 85 is Happy. UnDef marks a negative or missing
		/// happiness.
		/// </summary>
		public enum HappinessStates
		{ 
			UnDef = -1, 
			Angry = 25, 
			Dull = 40, 
			Passive = 60, 
			Happy = 85, 
			VeryHappy = 100
		}
		
		public List<Human> m_Population = new List<Human>();	// all humanos on city
		public List<Family> m_Families = new List<Family>();    //all families formed (all living humans belongs to families)

		public List<Human> m_Single = new List<Human>();        //Bachelors or single moms with children over 18 y.o.

		public List<Human> m_HasFamily = new List<Human>();     //all center point humans with family (eg living in a house with parents)

		public List<Human> m_Homeless = new List<Human>(); //humans without a place to live

		public List<Human> m_UnEmployed = new List<Human>(); //Humans able to work, but without a job
		/// <summary>
		/// Schooling level to humans with no school who wait for a seat at that level; AddHuman,
		/// RemoveSchool and SchoolingAchieved fill these lists and AllocateStudents drains them.
		/// </summary>
		public Dictionary<Human.Schooling, List<Human>> m_UnSchooled = new Dictionary<Human.Schooling, List<Human>>();

		/// <summary>
		/// Group type to humans with no linked unit of that group; AddHuman queues a human under
		/// each group type missing from its m_LinkedUnits, and HandleDefaultUnits drains the
		/// queues.
		/// </summary>
		public Dictionary<UnitManager.GroupTypes, List<Human>> m_UnAssignedHumans = new Dictionary<UnitManager.GroupTypes, List<Human>>();

		public List<Human> m_NoWorker = new List<Human>(); //Humans not able to work (eg < x y.o., dependency, s.s. retired)

		public List<LiveableUnit> m_Houses = new List<LiveableUnit>();    //all houses that humans will live
		/// <summary>
		/// Schooling level to the schools allowing it; AddSchool lists a school under each of its
		/// allowed levels, so one school can appear in several lists.
		/// </summary>
		public Dictionary<Human.Schooling, List<EducationUnit>> m_Schools = new Dictionary<Human.Schooling, List<EducationUnit>>();

		/// <summary>
		/// Birth month to bucket index to humans; AddHuman fills the buckets in turn, and Update
		/// processes one bucket per frame so a month's humans are spread over several frames.
		/// </summary>
		private Dictionary<int, Dictionary<int, List<Human>>> m_PeopleByBirthMonth = new Dictionary<int, Dictionary<int, List<Human>>>();
		/// <summary>
		/// Month, from 1 to 12, whose buckets are being processed; it trails the game date and
		/// Update moves it on.
		/// </summary>
		private int m_CurrMonth = 1;
		/// <summary>
		/// True until the first running Update has passed; that first pass skips births, marriages
		/// and month catch-up.
		/// </summary>
		private bool m_JustStarted = true;
		/// <summary>
		/// Per birth month, the bucket index that the next added human goes into.
		/// </summary>
		private Dictionary<int, int> m_ThreadPos = new Dictionary<int, int>();
		/// <summary>
		/// Per birth month, the bucket index that Update processes next; it resets to 0 when the
		/// month's buckets are done.
		/// </summary>
		private Dictionary<int, int> m_ThreadRunning = new Dictionary<int, int>();
		private static readonly System.Random m_Random = new System.Random();

		/// <summary>
		/// Humans found dead while a bucket is iterated; they leave the bucket only after the loop,
		/// because removing from a List during its foreach would throw.
		/// </summary>
		private List<Human> m_Dead = new List<Human>();

		/// <summary>
		/// Month -&gt; bucket -&gt; average happiness of that bucket, replaced on each pass over the
		/// month.
		/// </summary>
		private Dictionary<int, Dictionary<int, int>> m_HappinessTmp = new Dictionary<int, Dictionary<int, int>>();
		/// <summary>
		/// Month to the average of that month's bucket values, recomputed whenever bucket 0 of any
		/// month is processed; m_Happiness averages these.
		/// </summary>
		private Dictionary<int, int> m_HappinessOficial = new Dictionary<int, int>();

		/// <summary>
		/// Keyed by year * 100 + month; holds the days whose births have already run, so each day's
		/// births fire once although Update runs every frame.
		/// </summary>
		public Dictionary<int, List<int>> m_BirthsAccomplished = new Dictionary<int, List<int>>(); // range between days of month
		/// <summary>
		/// Same key; maps each day to the number of babies planned for it, drawn once when the
		/// month is first seen.
		/// </summary>
		public Dictionary<int, Dictionary<int, int>> m_BirthsEstimated = new Dictionary<int, Dictionary<int, int>>(); // range between day of month (0.1%)
		/// <summary>
		/// Years whose marriages were already held, so January triggers them only once.
		/// </summary>
		public List<int> m_MarriagesAccomplished = new List<int>(); // every 1 january
		/// <summary>
		/// Highest bucket index per birth month: AddHuman wraps to 0 after using this index, so 60
		/// gives 61 buckets numbered 0 to 60.
		/// </summary>
		public int m_NumOfThreads = 60;

		private GameManager m_GameManager;
		private UnitManager m_UnitManager;

		/// <summary>
		/// Set in Awake; the last PopulationManager to wake is the one reached through this field.
		/// </summary>
		public static PopulationManager instance;
		/// <summary>
		/// Set once every bucket of m_CurrMonth has been processed; bucket work then stops until
		/// the game date enters another month.
		/// </summary>
		private bool m_WaitForNextMonth = false;

		void Awake()
		{
			// Both managers must be on this object or a parent, since Update and the happiness
			// getter use them without null checks.
			m_GameManager = GetComponentInParent<GameManager>();
			m_UnitManager = GetComponentInParent<UnitManager>();
			m_IsPaused = false;
			m_IsPausing = false;
			instance = this;
		}

		// Update is called once per frame
		void Update()
		{
			if (!m_GameManager.IsRunningSimulation())
			{
				return;
			}

			if (m_IsPaused)
			{
				return;
			}
			
			if (!m_JustStarted)
			{
				// Marriages target 7 per 1000 inhabitants rounded, at least 1, with up to 10 tries
				// per target. For example, 1000 people give 7 marriages and 70 tries, while 50
				// people round 0.35 to 0 and still get 1.
				if (m_CurrMonth == 1)
				{
					int currYear = m_GameManager.m_CurrDate.Year;
					if (!m_MarriagesAccomplished.Contains(currYear))
					{
						MakeMarriages(Mathf.Max(1, Mathf.RoundToInt(((float)m_TotalPopulation * 7) / 1000)), 10);
						m_MarriagesAccomplished.Add(currYear);
					}
				}
				// Year-month key; for example, year 12 and month 3 give 1203.
				int currYearMonth = (m_GameManager.m_CurrDate.Year * 100) + m_GameManager.m_CurrDate.Month;
				if (!m_BirthsEstimated.ContainsKey(currYearMonth))
				{
					m_BirthsEstimated.Add(currYearMonth, new Dictionary<int, int>());
					// One baby per 1000 inhabitants rounded, at least 1, each given a random day
					// from 1 to 30. Next's upper bound is exclusive, so day 31 never gets births.
					// Repeated draws of a day add up, so two draws of day 7 store 7 -> 2.
					int numOfBabies = Mathf.Max(1, Mathf.RoundToInt(((float)m_TotalPopulation) / 1000));
					while (numOfBabies-- > 0)
					{
						int babyCurrentDay = m_Random.Next(1, 31);
						if (!m_BirthsEstimated[currYearMonth].ContainsKey(babyCurrentDay))
						{
							m_BirthsEstimated[currYearMonth].Add(babyCurrentDay, 1);
						}
						else
						{
							m_BirthsEstimated[currYearMonth][babyCurrentDay]++;
						}
					}
				}

				if (!m_BirthsAccomplished.ContainsKey(currYearMonth))
				{
					m_BirthsAccomplished.Add(currYearMonth, new List<int>());
				}

				// The day is marked done before its births run, so it is never retried even when
				// Procreate reaches fewer babies than planned.
				if (!m_BirthsAccomplished[currYearMonth].Contains(m_GameManager.m_CurrDate.Day))
				{
					m_BirthsAccomplished[currYearMonth].Add(m_GameManager.m_CurrDate.Day);
					if (m_BirthsEstimated[currYearMonth].ContainsKey(m_GameManager.m_CurrDate.Day))
					{
						Procreate(m_BirthsEstimated[currYearMonth][m_GameManager.m_CurrDate.Day], 10);
					}
				}
			}

			if (!m_JustStarted && !m_WaitForNextMonth)
			{
				// Catch-up: when the game date has moved past m_CurrMonth, the remaining buckets
				// of each skipped month are processed in this same frame before m_CurrMonth
				// advances, wrapping from 12 to 1.
				while (m_CurrMonth != m_GameManager.m_CurrDate.Month)
				{
					if (m_ThreadRunning.ContainsKey(m_CurrMonth))
					{
						while (m_PeopleByBirthMonth[m_CurrMonth].ContainsKey(m_ThreadRunning[m_CurrMonth]))
						{
							UpdateByMonthAndThread(m_CurrMonth, m_ThreadRunning[m_CurrMonth]);

							m_ThreadRunning[m_CurrMonth]++;
							// Reaching the bucket count means the month is finished, so its index
							// resets for the next pass.
							if (m_ThreadRunning[m_CurrMonth] == m_PeopleByBirthMonth[m_CurrMonth].Count)
							{
								m_ThreadRunning[m_CurrMonth] = 0;
								break;
							}
						}
					}

					m_CurrMonth++;
					if (m_CurrMonth > 12)
					{
						m_CurrMonth = 1;
					}
				}
			}

			m_JustStarted = false;
			// After a month is finished, processing resumes only when the game month changes, and
			// m_CurrMonth jumps straight to the new month.
			if (m_WaitForNextMonth)
			{
				if (m_CurrMonth != m_GameManager.m_CurrDate.Month)
				{
					m_WaitForNextMonth = false;
					m_CurrMonth = m_GameManager.m_CurrDate.Month;
				}
			}
			// Normal pace is one bucket of the current month per frame. For example, 61 buckets
			// take 61 frames, after which the index resets and the manager waits for the next
			// month.
			if (!m_WaitForNextMonth && m_ThreadRunning.ContainsKey(m_CurrMonth))
			{
				UpdateByMonthAndThread(m_CurrMonth, m_ThreadRunning[m_CurrMonth]);

				m_ThreadRunning[m_CurrMonth]++;
				if (m_ThreadRunning[m_CurrMonth] >= m_PeopleByBirthMonth[m_CurrMonth].Count)
				{
					m_ThreadRunning[m_CurrMonth] = 0;
					// wait for next month
					m_WaitForNextMonth = true;
				}
			}

			// A pause requested through SyncGameState takes effect only here, after this frame's
			// work has run.
			if (m_IsPausing)
			{
				m_IsPaused = true;
				m_IsPausing = false;
			}
		}

		private bool m_IsPausing { get; set; }

		public bool m_IsPaused { get; set; }

		/// <summary>
		/// Integer average of the monthly values (the division truncates before rounding), minus
		/// the unhappiness for missing services, plus the food change, floored at 0; -1 when no
		/// month has a value yet. For example, months at 70 and 75 give 145 / 2 = 72, and with 10
		/// unhappiness and +5 food the result is 67.
		/// </summary>
		public int m_Happiness
		{
			get 
			{
				if (m_HappinessOficial.Count == 0)
				{
					return -1;
				}

				int total = 0;
				foreach (KeyValuePair<int, int> kpv in m_HappinessOficial)
				{
					total += kpv.Value;
				}
				return Math.Max(Mathf.RoundToInt(total / m_HappinessOficial.Count) - m_UnitManager.m_UnhappinessByMissingServices + m_UnitManager.m_FoodHappinessChanging, 0);
			}
		}

		public int m_TotalPopulation
		{
			get { return m_Population.Count; }
		}

		/// <summary>
		/// Maps m_Happiness to the first state bound at or above it, so 67 gives Happy. UnDef's -1
		/// never matches a non-negative value, so anything above 100 falls through to UnDef.
		/// </summary>
		public HappinessStates m_HappinessState
		{ 
			get
			{ 
				if (m_Happiness < 0)
				{
					return HappinessStates.UnDef;
				}
				foreach (var state in Enum.GetValues(typeof(HappinessStates)))
				{
					if (m_Happiness <= (int)state)
					{
						return (HappinessStates)state;
					}
				}
				return HappinessStates.UnDef;
			}
		}

		/// <summary>
		/// Counts everyone who is neither unemployed nor in m_NoWorker as employed.
		/// </summary>
		public int m_EmployedCount
		{
			get { return m_TotalPopulation - m_UnEmployed.Count - m_NoWorker.Count; }
		}

		// if have itens on list, generate some new demand
		private void RedistributeSchools()
		{
			// create students if exists free seats at schools
			foreach (KeyValuePair<Human.Schooling, List<Human>> kpvSchooling in m_UnSchooled) // for each schooling type of human looking for
			{
				// Only levels with waiting humans and at least one registered school are handled;
				// each school then fills from every level it allows, not only this one.
				if (kpvSchooling.Value.Count > 0 && m_Schools.ContainsKey(kpvSchooling.Key))
				{
					foreach (EducationUnit educationUnit in m_Schools[kpvSchooling.Key]) // for all education of same schooling area
					{
						// allocate students on this unit if its valid
						AllocateStudents(educationUnit);
					}
				}
			}
		}

		/// <summary>
		/// On each pass, gives one unemployed human from the head of the list to each Ready unit
		/// with more jobs than workers; it stops once nobody is unemployed.
		/// </summary>
		private void RedistributeJobs()
		{
			// Create Workers for less popullated units demand
			lock (m_UnEmployed) // lock = synchronized (Java / C#)
			{
				foreach (BaseUnit baseUnit in m_UnitManager.m_AllUnits) // for all units
				{
					// attached on building with demand, it allocates unemployed people
					if (baseUnit.m_CurrentState == BaseUnit.UnitStates.Ready && baseUnit.m_CurrentJobs > baseUnit.m_NumOfWorkers)
					{
						if (m_UnEmployed.Count == 0)
						{
							break;
						}
						AssignWork(m_UnEmployed[0], baseUnit);
					}
				}
			}
		}

		/// <summary>
		/// For each group type with both waiting humans and units, every unit of that group takes
		/// waiting humans through HandleDefaultUnits while the group's waiting list is locked.
		/// </summary>
		private void RedistributeOtherMultiFloorBuildings()
		{
			foreach (UnitManager.GroupTypes groupType in Enum.GetValues(typeof(UnitManager.GroupTypes)))
			{
				if (m_UnAssignedHumans.ContainsKey(groupType) && m_UnitManager.m_UnitGroups.ContainsKey(groupType))
				{
					lock (m_UnAssignedHumans[groupType])
					{
						foreach (BaseUnit baseUnit in m_UnitManager.m_UnitGroups[groupType])
						{
							HandleDefaultUnits(baseUnit);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills houses in m_Houses order until nobody is homeless.
		/// </summary>
		private void RedistributeHouses()
		{
			// Create Occupants for less occupied houses
			if (m_Homeless.Count == 0)
			{
				return;
			}

			foreach (LiveableUnit lu in m_Houses)
			{
				ShareApartments(lu);
				if (m_Homeless.Count == 0)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Houses are handed out after schools, and both school seats and other units skip humans
		/// without a house, so someone housed here is only considered for those on a later pass.
		/// </summary>
		private void RedistributeOccupations()
		{
			RedistributeJobs();
			RedistributeSchools();
			RedistributeHouses();
			RedistributeOtherMultiFloorBuildings();
		}

		/// <summary>
		/// Processes one bucket of humans born in currMonth. Bucket 0 first turns every month's
		/// stored bucket values into monthly averages and redistributes occupations, so this
		/// happens once per month pass. Each human is then updated for the current date and its
		/// update reasons are applied to the lists. The average happiness of the bucket's living
		/// humans is stored under the month and bucket.
		/// </summary>
		private void UpdateByMonthAndThread(int currMonth, int threadRunning)
		{
			lock (m_PeopleByBirthMonth) // necessario lock aqui pois esta thread esta alterando os dados do objeto que é lido na thread main (view grupos e humanos)
			{
				if (threadRunning == 0)
				{
					foreach (KeyValuePair<int, Dictionary<int, int>> kpv in m_HappinessTmp)
					{
						int total = 0;
						int numOfThreads = 0;
						foreach (int happiness in kpv.Value.Values)
						{
							numOfThreads++;
							total += happiness;
						}
						// A month with no bucket values defaults to 50.
						int newHappiness = numOfThreads > 0 ? total / numOfThreads : 50;
						if (!m_HappinessOficial.ContainsKey(kpv.Key)) {
							m_HappinessOficial.Add(kpv.Key, newHappiness);
						}
						else
						{
							m_HappinessOficial[kpv.Key] = newHappiness;
						}
					}

					RedistributeOccupations();
				}
				if (m_PeopleByBirthMonth.ContainsKey(currMonth) && m_PeopleByBirthMonth[currMonth].ContainsKey(threadRunning))
				{
					int total = 0;
					int validHumans = 0;
					foreach (Human human in m_PeopleByBirthMonth[currMonth][threadRunning])
					{
						human.Update(m_GameManager.m_CurrDate);

						foreach (Human.UpdateReasons reason in human.m_UpdateReason.m_Reasons)
						{
							switch (reason)
							{
								// A dead human is taken out of every list and unit it can be in.
								// Each paired check removes it from its linked object or the
								// matching waiting list, and the later removals cover lists it may
								// be in either way.
								case Human.UpdateReasons.Dead:
									m_Dead.Add(human);
									m_Population.Remove(human);
									if (human.m_Family != null)
									{
										RemoveFromFamily(human);
									}
									else
									{
										m_Single.Remove(human);
									}
									if (human.m_Work != null)
									{
										human.m_Work.m_Workers.Remove(human);
									}
									else
									{
										m_UnEmployed.Remove(human);
									}
									if (human.m_House != null)
									{
										human.m_House.Remove(human);
									}
									else
									{
										m_Homeless.Remove(human);
									}
									if (human.m_School != null)
									{
										human.m_School.m_Students.Remove(human);
									}
									// The dead leave the waiting and linked lists too.
									m_Single.Remove(human);
									m_HasFamily.Remove(human);
									m_NoWorker.Remove(human);
									foreach (List<Human> waiting in m_UnSchooled.Values.Concat(m_UnAssignedHumans.Values))
									{
										waiting.Remove(human);
									}
									foreach (BaseUnit unit in human.m_LinkedUnits.Values)
									{
										unit?.m_LinkedHumansCapacity.Remove(human);
									}
									break;
								// On reaching working age, the human becomes unemployed, leaves
								// its family and its house, and waits homeless so ShareApartments
								// can give it its own apartment.
								case Human.UpdateReasons.ShouldWorkNow:
									m_NoWorker.Remove(human);
									m_UnEmployed.Add(human);
									if (human.m_Family != null)
									{
										RemoveFromFamily(human);
									}
									if (human.m_House != null)
									{
										human.m_House.Remove(human);
										human.m_House = null;
										m_Homeless.Add(human);
									}
									break;
								// A human without a school moves from the waiting list of its old
								// level to that of its new one. A human at a school that does not
								// allow the new level leaves it and waits at the new level.
								case Human.UpdateReasons.SchoolingAchieved:
									if (human.m_School == null)
									{
										if (m_UnSchooled.ContainsKey(human.m_UpdateReason.m_OldSchooling))
										{
											m_UnSchooled[human.m_UpdateReason.m_OldSchooling].Remove(human);
										}
										if (!m_UnSchooled.ContainsKey(human.m_Schooling))
										{
											m_UnSchooled.Add(human.m_Schooling, new List<Human>());
										}
										m_UnSchooled[human.m_Schooling].Add(human);
									}
									else
									{
										if (!human.m_School.m_AllowedSchooling.Contains(human.m_Schooling))
										{
											human.m_School.m_Students.Remove(human);
											if (!m_UnSchooled.ContainsKey(human.m_Schooling))
											{
												m_UnSchooled.Add(human.m_Schooling, new List<Human>());
											}
											m_UnSchooled[human.m_Schooling].Add(human);
											human.m_School = null;
										}
									}
									break;
								// Keeps the house's sick list matching the human's illness state;
								// homeless humans are not tracked.
								case Human.UpdateReasons.HealthChanged:
									if (human.m_House != null)
									{
										if (human.m_Ill == Human.IllnessStates.Healthy)
										{
											if (human.m_House.m_SickPersons.Contains(human))
											{
												human.m_House.m_SickPersons.Remove(human);
											}
										}
										else if (!human.m_House.m_SickPersons.Contains(human)) {
											human.m_House.m_SickPersons.Add(human);
										}
									}
									break;
							}
						}

						// 0% to 100%
						if (!human.m_Dead)
						{
							total += human.CalculateHappiness(m_GameManager);
							validHumans++;
						}
					}
					foreach (Human human in m_Dead)
					{
						m_PeopleByBirthMonth[currMonth][threadRunning].Remove(human);
					}
					m_Dead.Clear();

					// A bucket with no living humans keeps its previously stored value.
					if (validHumans > 0)
					{
						if (!m_HappinessTmp.ContainsKey(currMonth))
						{
							m_HappinessTmp.Add(m_CurrMonth, new Dictionary<int, int>());
						}
						m_HappinessTmp[currMonth][threadRunning] = total / validHumans;
					}
				}
			}
		}

		/// <summary>
		/// Holds up to desiredNumber marriages, giving up after desiredNumber * maxTriesFactor
		/// attempts because each attempt can fail.
		/// </summary>
		private void MakeMarriages(int desiredNumber, int maxTriesFactor)
		{
			if (m_Single.Count == 0)
			{
				return;
			}
			int done = 0;
			for (int tries = 0; done < desiredNumber && tries < (desiredNumber * maxTriesFactor); tries++)
			{
				if (MakeMarriage())
				{
					done++;
				}
			}
		}

		/// <summary>
		/// Picks two random singles. Each must be at least 18: under 30 always qualifies, 30 to 49
		/// passes a 50% draw, and 50 or over never does. They must be of opposite gender, so
		/// drawing the same person twice fails. The pair forms a new family, and both leave their
		/// homes and the singles list.
		/// </summary>
		private bool MakeMarriage()
		{
			if (m_Single.Count == 0)
			{
				return false;
			}
			int husbandPos = m_Random.Next(m_Single.Count);

			// pessoas menores que 18 não podem se casar
			if (m_Single[husbandPos].m_Age < 18)
			{
				return false;
			}

			// pessoas entre 30 e 50 tem chance de 50% de se casar
			if (m_Single[husbandPos].m_Age < 30 || (m_Single[husbandPos].m_Age < 50 && (m_Random.Next(2) == 0)))
			{
				int wifePos = m_Random.Next(m_Single.Count);
				// pessoas menores que 18 não podem se casar
				if (m_Single[wifePos].m_Age < 18)
				{
					return false;
				}

				// pessoas entre 30 e 50 tem chance de 50% de se casar
				if (m_Single[wifePos].m_Age < 30 || (m_Single[wifePos].m_Age < 50 && (m_Random.Next(2) == 0)))
				{
					if ((m_Single[husbandPos].m_Gender == Human.Genders.Female && m_Single[wifePos].m_Gender == Human.Genders.Male) ||
						(m_Single[wifePos].m_Gender == Human.Genders.Female && m_Single[husbandPos].m_Gender == Human.Genders.Male))
					{
						Human[] spouses = { m_Single[husbandPos], m_Single[wifePos] };
						m_Families.Add(Family.DoMarriage(spouses));
						// Both spouses leave their current homes and the singles, so
						// ShareApartments can house them together as a family.
						foreach (Human spouse in spouses)
						{
							DoHomeless(spouse);
							m_Single.Remove(spouse);
						}
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tries to add a baby to one random family. The family needs exactly two parents, both 40
		/// or younger, fewer than two children, and no child under 2. The baby is born today,
		/// female with a 53% chance (Next(100) below 53), and joins the family. It goes into the
		/// first parent's apartment when that parent has a house and is registered through
		/// AddHuman.
		/// </summary>
		private bool Procreate()
		{
			if (m_Families.Count == 0)
			{
				return false;
			}

			Family family = m_Families[m_Random.Next(m_Families.Count)];

			// to procreate we need a couple v.v
			if (family.m_Parents.Count != 2)
			{
				return false;
			}

			// mother/father should take care of her/his kid
			if (family.m_Children.Count >= 2)
			{
				return false;
			}

			// children with less than 2 y.o. can't take a baby
			foreach (Human child in family.m_Children)
			{
				if (child.m_Age < 2)
				{
					return false;
				}
			}
			foreach(Human parent in family.m_Parents)
			{
				if (parent.m_Age > 40)
				{
					return false;
				}
			}
			
			Human human = new Human();
			human.m_DoB = m_GameManager.m_CurrDate;
			human.m_Gender = (m_Random.Next(100) < 53 ? Human.Genders.Female : Human.Genders.Male);
			human.Start();
			// the baby is one of the family's children
			family.m_Children.Add(human);
			human.m_Family = family;
			// baby goes into the apartment of the first parent
			if (family.m_Parents[0].m_House != null)
			{
				family.m_Parents[0].m_House.AddHuman(human, family.m_Parents[0].m_AptoNumber);
			}
			AddHuman(human);
			return true;
		}

		/// <summary>
		/// Same retry pattern as MakeMarriages: up to numOfBabies births within numOfBabies *
		/// maxTriesFactor attempts.
		/// </summary>
		private void Procreate(int numOfBabies, int maxTriesFactor)
		{
			if (m_Families.Count == 0)
			{
				return;
			}
			int done = 0;
			for (int tries = 0; done < numOfBabies && tries < (numOfBabies * maxTriesFactor); tries++)
			{
				if (Procreate())
				{
					done++;
				}
			}
		}

		/// <summary>
		/// For each level the school allows, enrols waiting humans until the student count reaches
		/// capacity or the list runs out. It skips humans without a house and those for whom
		/// ValidateDistance between school and house returns 0 or less. An enrolled human is
		/// removed at index i, so i stays put and the next candidate slides into it.
		/// </summary>
		private void AllocateStudents(EducationUnit educationUnit)
		{
			// create students if available
			foreach (Human.Schooling schooling in educationUnit.m_AllowedSchooling) // for all schooling areas supported by EducationUnit
			{
				if (m_UnSchooled.ContainsKey(schooling)) // if exists students waiting for some education
				{
					// check all itens on list educationechool; only a seated student takes a seat
					for (int i = 0, countSearchedPeople = educationUnit.m_Students.Count; countSearchedPeople < educationUnit.m_Capacity && m_UnSchooled[schooling].Count > i;)
					{
						if (m_UnSchooled[schooling][i].m_House == null)
						{
							// try to find another person without home
							i++;
							continue;
						}
						if (m_UnitManager.ValidateDistance(
							educationUnit,
							m_UnSchooled[schooling][i].m_House,
							DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[educationUnit.m_UnitType].m_GoodRange,
							DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[educationUnit.m_UnitType].m_MaxRange,
							1) > 0)
						{
							educationUnit.m_Students.Add(m_UnSchooled[schooling][i]);
							m_UnSchooled[schooling][i].m_School = educationUnit;
							m_UnSchooled[schooling].RemoveAt(i);
							countSearchedPeople++;
						}
						else
						{
							i++;
						}
					}
					educationUnit.m_IsFullCapacity = educationUnit.m_Students.Count >= educationUnit.m_Capacity;
				}
			}
		}

		/// <summary>
		/// Same scheme as AllocateStudents for any unit: links waiting humans of the unit's group
		/// until the linked count reaches capacity, skipping homeless humans and those failing
		/// ValidateDistance. The last argument here is the increase for the CommunicationTower unit
		/// type. The full flag is updated even when the group has no waiting list.
		/// </summary>
		private void HandleDefaultUnits(BaseUnit unit)
		{
			if (m_UnAssignedHumans.ContainsKey(unit.m_Group)) {
				for (int i = 0, countSearchedPeople = unit.m_LinkedHumansCapacity.Count; countSearchedPeople < unit.m_Capacity && m_UnAssignedHumans[unit.m_Group].Count > i;)
				{
					if (m_UnAssignedHumans[unit.m_Group][i].m_House == null)
					{
						i++;
						continue;
					}

					if (m_UnitManager.ValidateDistance(
						unit,
						m_UnAssignedHumans[unit.m_Group][i].m_House,
						DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[unit.m_UnitType].m_GoodRange,
						DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[unit.m_UnitType].m_MaxRange,
						m_UnitManager.GetIncreaseByUnitType(UnitManager.UnitTypes.CommunicationTower)) > 0)
					{
						unit.AddLinkedHuman(m_UnAssignedHumans[unit.m_Group][i]);
						m_UnAssignedHumans[unit.m_Group].RemoveAt(i);
						countSearchedPeople++;
					}
					else
					{
						i++;
					}
				}
			}
				unit.m_IsFullCapacity = unit.m_LinkedHumansCapacity.Count >= unit.m_Capacity;
		}

		/// <summary>
		/// While the house has free apartments and homeless humans remain, builds one apartment's
		/// occupants from the head of m_Homeless. A married human brings every other parent and
		/// child of its family. Anyone else is grouped with other unmarried homeless humans up to
		/// m_MaxOccupation, so a limit of 3 gives the first human plus two more. All grouped humans
		/// leave m_Homeless.
		/// </summary>
		private void ShareApartments(LiveableUnit liveableUnit)
		{
			//Multithread lock for referenced objects
			lock (m_Homeless)
			{
				int lastCount = -1;
				while (liveableUnit.m_NumOfOccupiedApartments < liveableUnit.m_Capacity && m_Homeless.Count > 0)
				{
					// If AddApto created no apartment on the last round, the loop stops instead of
					// spinning on the same homeless human.
					if (lastCount == liveableUnit.Apartments.Count)
					{
						break;
					}
					lastCount = liveableUnit.Apartments.Count;

					List<Human> humans = new List<Human>();
					List<Human> humansTotal = new List<Human>();

					Human firstHuman = m_Homeless[0];
					humans.Add(firstHuman);
					humansTotal.Add(firstHuman);
					// A married human moves in with their whole family: the one they married into
					// here, or else a new one whose members arrive with them through AddHumans.
					if (firstHuman.m_MaritalStatus == Human.MaritalStatus.Married)
					{
						List<Human> otherHumans = new List<Human>();
						// A married human without a family gets a new one, which is registered;
						// its other members are added to the population through AddHumans.
						bool arriving = firstHuman.m_Family == null;
						Family family = arriving ? new Family(firstHuman, m_GameManager.m_CurrDate) : firstHuman.m_Family;
						if (arriving) m_Families.Add(family);
						foreach (Human parent in family.m_Parents)
						{
							if (!parent.Equals(firstHuman))
							{
								humans.Add(parent);
								otherHumans.Add(parent);
							}
						}
						foreach(Human kid in family.m_Children)
						{
							humans.Add(kid);
							otherHumans.Add(kid);
						}

						if (arriving) AddHumans(otherHumans);
						humansTotal.AddRange(otherHumans);
					}
					else
					{
						foreach (Human homeless in m_Homeless)
						{
							if (homeless.m_MaritalStatus != Human.MaritalStatus.Married
								&& homeless.m_Oid != firstHuman.m_Oid)
							{
								humans.Add(homeless);
								humansTotal.Add(homeless);
							}

							if (humansTotal.Count >= liveableUnit.m_MaxOccupation)
							{
								break;
							}
						}
					}
					liveableUnit.AddApto(humans);
					foreach (Human humanHomeLess in humansTotal)
					{
						m_Homeless.Remove(humanHomeLess);
					}
				}
				liveableUnit.m_IsFullCapacity = liveableUnit.m_Capacity <= liveableUnit.m_NumOfOccupiedApartments;
			}
		}

		/// <summary>
		/// Fills each open job of the unit, from m_NumOfWorkers up to m_CurrentJobs, with the head
		/// of m_UnEmployed. When nobody is unemployed, it creates and registers a new human with
		/// the unit, or stops if canCreate is false.
		/// </summary>
		public void CreateWorkers(BaseUnit bu, bool canCreate = true)
		{
			lock (m_UnEmployed)
			{
				for (int i = bu.m_NumOfWorkers; i < bu.m_CurrentJobs; i++)
				{
					if (m_UnEmployed.Count > 0)
					{
						AssignWork(m_UnEmployed[0], bu);
					}
					else
					{
						if (!canCreate)
						{
							return;
						}

						Human human = new Human(bu, m_GameManager.m_CurrDate);
						human.Start(m_GameManager.m_CurrDate);
						AddHuman(human);
					}
				}
				
			}
		}

		/// <summary>
		/// Adds qt newly created humans to the population.
		/// </summary>
		public void CreateWorkers(int qt)
		{
			for (int i = 0; i < qt; i++)
			{
				Human human = new Human(m_GameManager.m_CurrDate);
				human.Start(m_GameManager.m_CurrDate);
				AddHuman(human);
			}
		}

		/// <summary>
		/// Employs the human at the unit's base salary and takes it off the unemployed list; the
		/// caller chooses the human.
		/// </summary>
		public void AssignWork(Human human, BaseUnit bu)
		{
			human.m_Work = bu;
			human.m_Income = bu.m_BaseSalary;
			bu.m_Workers.Add(human);
			m_UnEmployed.Remove(human);
		}

		/// <summary>
		/// Registers a human in every list matching its state: the waiting list of each group type
		/// it has no linked unit in, single or with family, homeless, unemployed (18 or older) or
		/// non-worker when it has no work, and waiting at its level when it has no school. It also
		/// goes into a birth-month bucket. Buckets fill in turn up to m_NumOfThreads and wrap to 0,
		/// so with 60 the 62nd human born in a month shares bucket 0 with the first.
		/// </summary>
		public void AddHuman(Human human)
		{
			lock (m_Population)
			{
				m_Population.Add(human);
				foreach (UnitManager.GroupTypes groupType in Enum.GetValues(typeof(UnitManager.GroupTypes)))
				{
					if (!human.m_LinkedUnits.ContainsKey(groupType))
					{
						if (!m_UnAssignedHumans.ContainsKey(groupType))
						{
							m_UnAssignedHumans.Add(groupType, new List<Human>());
						}
						m_UnAssignedHumans[groupType].Add(human);
					}
				}

				if (human.m_MaritalStatus != Human.MaritalStatus.Married)
				{
					m_Single.Add(human);
				}
				else
				{
					m_HasFamily.Add(human);
				}
				if (human.m_House == null)
				{
					m_Homeless.Add(human);
				}

				if (human.m_Work == null)
				{
					if (human.m_Age >= 18)
					{
						m_UnEmployed.Add(human);
					}
					else
					{
						m_NoWorker.Add(human);
					}
				}

				if (human.m_School == null)
				{
					if (!m_UnSchooled.ContainsKey(human.m_Schooling))
					{
						m_UnSchooled.Add(human.m_Schooling, new List<Human>());
					}
					m_UnSchooled[human.m_Schooling].Add(human);
				}
				
				if (!m_PeopleByBirthMonth.ContainsKey(human.m_DoB.Month))
				{
					m_PeopleByBirthMonth.Add(human.m_DoB.Month, new Dictionary<int, List<Human>>());
				}
				if (!m_ThreadPos.ContainsKey(human.m_DoB.Month))
				{
					m_ThreadPos.Add(human.m_DoB.Month, 0);
				}
				if (!m_PeopleByBirthMonth[human.m_DoB.Month].ContainsKey(m_ThreadPos[human.m_DoB.Month]))
				{
					m_PeopleByBirthMonth[human.m_DoB.Month].Add(m_ThreadPos[human.m_DoB.Month], new List<Human>());
				}
				m_PeopleByBirthMonth[human.m_DoB.Month][m_ThreadPos[human.m_DoB.Month]].Add(human);

				if (m_ThreadPos[human.m_DoB.Month] == m_NumOfThreads)
				{
					m_ThreadPos[human.m_DoB.Month] = 0;
				}
				else
				{
					m_ThreadPos[human.m_DoB.Month]++;
				}
				if (!m_ThreadRunning.ContainsKey(human.m_DoB.Month))
				{
					m_ThreadRunning.Add(human.m_DoB.Month, 0);
				}
			} 
		}

		public void AddHumans(List<Human> humans)
		{
			foreach (Human human in humans)
			{
				AddHuman(human);
			}
		}

		/// <summary>
		/// Registers the house; if the simulation is already running it is filled at once,
		/// otherwise the next redistribution fills it.
		/// </summary>
		public void AddHouse(LiveableUnit liveableUnit)
		{
			m_Houses.Add(liveableUnit);
			if (m_GameManager.IsRunningSimulation()) // already started
			{
				ShareApartments(liveableUnit);
			}
		}

		/// <summary>
		/// Registers the school under each allowed level; if the simulation is already running,
		/// students are allocated at once.
		/// </summary>
		public void AddSchool(EducationUnit school)
		{
			foreach (var item in school.m_AllowedSchooling)
			{
				if (!m_Schools.ContainsKey(item))
				{
					m_Schools.Add(item, new List<EducationUnit>());
				}
				m_Schools[item].Add(school);
			}
			if (m_GameManager.IsRunningSimulation()) // already started
			{
				AllocateStudents(school);
			}
		}

		/// <summary>
		/// Each of the school's levels must already have a list in m_Schools, as AddSchool ensures,
		/// or the lookup throws KeyNotFoundException. All students go back to the waiting list of
		/// their current level before the student list is emptied.
		/// </summary>
		public void RemoveSchool(EducationUnit school)
		{
			foreach (var item in school.m_AllowedSchooling)
			{
				m_Schools[item].Remove(school);
			}
			
			//unregister from unit
			foreach (Human human in school.m_Students)
			{
				human.m_School = null;
			}

			//register to new unit handler
			foreach (Human human in school.m_Students)
			{
				if (!m_UnSchooled.ContainsKey(human.m_Schooling))
				{
					m_UnSchooled.Add(human.m_Schooling, new List<Human>());
				}
				m_UnSchooled[human.m_Schooling].Add(human);
			}
			
			school.m_Students.Clear();
			
		}

		/// <summary>
		/// The humans returned by the house's Clear become homeless, and the house is unlisted.
		/// </summary>
		public void RemoveHouse(LiveableUnit liveableUnit)
		{
			m_Homeless.AddRange(liveableUnit.Clear());
			m_Houses.Remove(liveableUnit);
		}

		/// <summary>
		/// Puts every worker of the unit back among the unemployed and clears their work.
		/// </summary>
		public void RemoveWorkers(BaseUnit baseUnit)
		{
			m_UnEmployed.AddRange(baseUnit.m_Workers);
			foreach (Human human in baseUnit.m_Workers)
			{
				human.m_Work = null;
			}
		}

		/// <summary>
		/// Releases everything a destroyed unit held: first its residents or students, then its
		/// workers and linked humans.
		/// </summary>
		public void OnUnitDie(BaseUnit baseUnit)
		{
			if (baseUnit is LiveableUnit)
			{
				RemoveHouse((LiveableUnit)baseUnit);
			}
			else if (baseUnit is EducationUnit)
			{
				RemoveSchool((EducationUnit)baseUnit);
			}
			RemoveWorkers(baseUnit);
			baseUnit.RemoveLinkedHumans();
		}

		/// <summary>
		/// Rebuilds a saved human and registers it like a new one.
		/// </summary>
		public Human Restore(HumanPtr humanPtr, DateTime currDateTime)
		{
			Human human = new Human(humanPtr, currDateTime);
			AddHuman(human);
			return human;
		}

		/// <summary>
		/// Rebuilds a saved family under its saved id, registers it and points each parent and
		/// child back to it.
		/// </summary>
		public Family Restore(Guid oid, List<Human> parents, List<Human> children)
		{
			// Restore family and humans
			Family family = new Family(parents, children);
			family.m_Oid = oid;
			m_Families.Add(family);
			foreach (Human parent in family.m_Parents)
			{
				parent.m_Family = family;
			}
			foreach (Human child in family.m_Children)
			{
				child.m_Family = family;
			}
			return family;
		}

		/// <summary>
		/// Moves a housed human out of its house and onto m_Homeless; does nothing for someone
		/// already without a house.
		/// </summary>
		private void DoHomeless(Human human)
		{
			if (human.m_House != null)
			{
				human.m_House.Remove(human);
				human.m_House = null;
				m_Homeless.Add(human);
			}
		}

		/// <summary>
		/// Takes the human out of its family; once the family reports it is no longer valid, clears
		/// it and drops it from m_Families.
		/// </summary>
		private void RemoveFromFamily(Human human)
		{
			// only called when family severance
			if (human.m_Family == null)
			{
				return;
			}
			Family family = human.m_Family;

			human.m_Family.Remove(human);

			if (!human.m_Family.m_StillValid)
			{
				family.Clear();
				m_Families.Remove(family);
			}
		}

		/// <summary>
		/// Event handler for a unit gaining a floor: fills the new capacity of a house or school,
		/// then any unit's group links. The sender must be a MultiFloorUnit or the final cast
		/// throws InvalidCastException.
		/// </summary>
		public void AddedFloor(object sender, EventArgs e)
		{
			if (sender is LiveableUnit)
			{
				ShareApartments((LiveableUnit)sender);
			}
			else if (sender is EducationUnit)
			{
				AllocateStudents((EducationUnit)sender);
			}
			HandleDefaultUnits((MultiFloorUnit)sender);
		}

		/// <summary>
		/// Pausing is deferred: it sets a request that Update turns into m_IsPaused at the end of
		/// its next run, while any other state resumes at once.
		/// </summary>
		public void SyncGameState(GameManager.GameStates gameState)
		{
			m_IsPausing = gameState == GameManager.GameStates.Paused;
			if (gameState != GameManager.GameStates.Paused)
			{
				m_IsPaused = false;
			}
		}

		/// <summary>
		/// Linear interpolation from minHappiness to maxHappiness by a percentage, so 50% between
		/// 20 and 80 gives 0.5 * 60 + 20 = 50.
		/// </summary>
		public int CalculateHappinessRange(int validDistPerc, int minHappiness, int maxHappiness)
		{
			return Mathf.RoundToInt(((float)validDistPerc) / 100 * (maxHappiness - minHappiness)) + minHappiness;
		}

		/// <summary>
		/// Picks the sprite for the value's state; UnDef, which comes from negative values or
		/// values above 100, shows the passive sprite.
		/// </summary>
		public Sprite GetHappinessSpriteFromHappynessValue(float happiness)
		{
			var state = GetHappinessStateFromValue(happiness);
			switch(state)
			{
				case HappinessStates.Angry:
					return GUIDefs.m_HappinessAngry;
				case HappinessStates.VeryHappy:
					return GUIDefs.m_HappinessVeryHappy;
				case HappinessStates.Happy:
					return GUIDefs.m_HappinessHappy;
				case HappinessStates.Dull:
					return GUIDefs.m_HappinessDull;
				case HappinessStates.Passive:
					return GUIDefs.m_HappinessPassive;
				default:
					return GUIDefs.m_HappinessPassive;
			}
		}

		/// <summary>
		/// Same threshold search as m_HappinessState, applied to any given value.
		/// </summary>
		private HappinessStates GetHappinessStateFromValue(float happiness)
		{
			if (happiness < 0)
			{
				return HappinessStates.UnDef;
			}
			foreach (var state in Enum.GetValues(typeof(HappinessStates)))
			{
				if (happiness <= (int)state)
				{
					return (HappinessStates)state;
				}
			}
			return HappinessStates.UnDef;
		}
	}
}
