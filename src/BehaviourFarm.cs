/*
 * Caches one ExternalBehavior asset per TreeBehE value, loaded by Init from Resources at
 * "BehaviorScripts/" plus the value's name, and hands out copies. GetNew reads only the cache, so
 * it returns null before Init has run or when the asset was missing; each copy is renamed to the
 * enum name, which RunNewBehTree parses back.
 */
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BehaviourFarm
{
    //Singleton init
    private static readonly BehaviourFarm _instance = new BehaviourFarm();

    private static bool _isInit = false;
    private static Dictionary<BehaviourController.TreeBehE, ExternalBehavior> _behaviourFarmDict =
        new Dictionary<BehaviourController.TreeBehE, ExternalBehavior>();

    public static BehaviourFarm Instance
    {
        get
        {
            if (!_isInit)
            {
                Init();
            }

            return _instance;
        }
    }

    public static void Init()
    {
        foreach (BehaviourController.TreeBehE val in Enum.GetValues(typeof(BehaviourController.TreeBehE)))
        {
            // Keys already present are kept, so repeated Init calls do not reload them.
            if (!_behaviourFarmDict.ContainsKey(val))
            {
                _behaviourFarmDict.Add(val, (ExternalBehavior)Resources.Load("BehaviorScripts/" + val));
            }
        }
    }

    public static ExternalBehavior GetNew(BehaviourController.TreeBehE val)
    {
        ExternalBehavior beh = null;

        _behaviourFarmDict.TryGetValue(val, out beh);

        if (beh == null)
        {
            return null;
        }

        beh = ExternalBehavior.Instantiate(beh);

        if(beh != null)
        {
           beh.name = val.ToString();
        }

        return beh;
    }
}
