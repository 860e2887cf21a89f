/*
 * Declares an empty MonoBehaviour and a class holding a byte-and-int struct and an empty method.
 */
using UnityEngine;

namespace LorroVel.nStations.NetWork {
  public class NetWorkManager : MonoBehaviour {
  }

  public class NetWorkThread {

    public struct DataLayout {
      byte type;
      int value;
    }

    public void Code() {
    }
  }
}
