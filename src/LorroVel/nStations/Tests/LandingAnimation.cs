/*
 * A MonoBehaviour runs a building's staged visuals as a per-frame state machine in Update. DoLand,
 * LevelUp, LevelDown and TakeOff set the state and reset the timers. Landing lowers m_Landing over
 * 100 frames, waits m_TimeToBuild seconds and then shows level 1. A level change shows a
 * transition object for a fixed time before the target level. Take-off waits m_TimeToBuild and
 * then raises m_TakeOff over 100 frames and hides it. Each finished sequence returns to Waiting,
 * and m_Level, from 1 to 5, indexes the arrays.
 */
using UnityEngine;

namespace LorroVel.nStations.Tests {
  public class LandingAnimation : MonoBehaviour {
    /// <summary>
    /// m_Levels[i] shows level i + 1. m_LevelUp[i] is the transition from level i + 1 to i + 2, and
    /// m_LevelDown[i] the transition from i + 2 to i + 1.
    /// </summary>
    public GameObject[] m_Levels = new GameObject[5];
    public GameObject[] m_LevelUp = new GameObject[4];
    public GameObject[] m_LevelDown = new GameObject[4];

    private Vector3 m_Destination = new Vector3(-0f, 2f, 2.5f);
    private Vector3 m_Sky = new Vector3(0f, 50f, 0f);
    private int m_Speed = 100;
    private float m_TimeToBuild = 5f;

    private float m_AnimationUpTime = 13.2f;
    private float m_AnimationDownTime = 10;

    public enum States {
      None,
      Landing,
      LevelUp,
      Waiting,
      Disassembling,
      TakeOff,
      LevelDown
    };
    public int m_Level = 1;
    private States m_State;
    private float m_AcumulTime;
    private Vector3 m_StepSize;
    private int m_CurrStep;

    void Start() {
      // Only the y part of the step is used, per frame rather than per second: a start height 50
      // above the destination gives 0.5 per frame, reaching the destination after 100 frames when
      // m_Speed is 100.
      m_StepSize = (m_Landing.transform.position - m_Destination) / m_Speed;
    }

    void Update() {
      switch(m_State) {
        case States.Landing:
          m_CurrStep++;
          // Frames 1 to 100 move the object; from frame 101 the build time accumulates.
          if(m_CurrStep <= 100) {
            m_Landing.transform.position = new Vector3(m_Destination.x, m_Landing.transform.position.y - m_StepSize.y, m_Landing.transform.position.z);
          }
          else {
            m_AcumulTime += Time.deltaTime;
            if(m_AcumulTime > m_TimeToBuild) {
              m_State = States.Waiting;
              m_Landing.SetActive(false);
              m_Levels[0].SetActive(true);
              m_AcumulTime = 0;
            }
          }
          break;
        case States.LevelUp:
          m_AcumulTime += Time.deltaTime;
          if(m_AcumulTime > m_AnimationUpTime) {
            // At level 2 this hides m_LevelUp[1], shows m_Levels[2], which is level 3, and sets
            // m_Level to 3.
            m_LevelUp[m_Level - 1].SetActive(false);
            m_Levels[m_Level].SetActive(true);
            m_Level++;
            m_State = States.Waiting;
            m_AcumulTime = 0;
          }
          break;
        case States.LevelDown:
          m_AcumulTime += Time.deltaTime;
          if(m_AcumulTime > m_AnimationDownTime) {
            // At level 3 this hides m_LevelDown[1], shows m_Levels[1], which is level 2, and sets
            // m_Level to 2.
            m_LevelDown[m_Level - 2].SetActive(false);
            m_Levels[m_Level - 2].SetActive(true);
            m_Level--;
            m_State = States.Waiting;
            m_AcumulTime = 0;
          }
          break;
        case States.Disassembling:
          m_AcumulTime += Time.deltaTime;
          if(m_AcumulTime > m_TimeToBuild) {
            m_State = States.TakeOff;
            m_CurrStep = 0;
          }
          break;
        case States.TakeOff:
          // The object rises by the landing step from wherever it is, then is snapped to m_Sky and
          // hidden.
          if(m_CurrStep < 100) {
            m_TakeOff.transform.position = new Vector3(m_Destination.x, m_TakeOff.transform.position.y + m_StepSize.y, m_TakeOff.transform.position.z);
            m_CurrStep++;
          }
          else {
            m_TakeOff.transform.position = m_Sky;
            m_TakeOff.SetActive(false);
            m_State = States.Waiting;
          }
          break;
      }
    }

    public GameObject m_Landing;
    public GameObject m_TakeOff;

    public void DoLand() {
      m_Landing.SetActive(true);
      m_CurrStep = 0;
      m_AcumulTime = 0;
      m_State = States.Landing;
    }

    public void LevelUp() {
      // Level 5 is the top, since m_Levels holds five entries.
      if(m_Level == 5) return;
      foreach(var lvl in m_Levels) {
        lvl.SetActive(false);
      }
      m_AcumulTime = 0;
      m_LevelUp[m_Level - 1].SetActive(true);
      m_State = States.LevelUp;
    }
    public void LevelDown() {
      // Level 1 is the floor; below it m_LevelDown[m_Level - 2] would index -1.
      if(m_Level == 1) return;
      foreach(var lvl in m_Levels) {
        lvl.SetActive(false);
      }
      m_AcumulTime = 0;
      m_LevelDown[m_Level - 2].SetActive(true);
      m_State = States.LevelDown;
    }
    public void TakeOff() {
      m_AcumulTime = 0;
      foreach(var lvl in m_Levels) {
        lvl.SetActive(false);
      }
      m_TakeOff.SetActive(true);
      // The wait before lift-off uses the build time; TakeOff state resets m_CurrStep when it
      // ends.
      m_State = States.Disassembling;
    }
  }
}
