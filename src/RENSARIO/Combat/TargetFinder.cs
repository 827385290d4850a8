/*
 * Keeps a static registry of targets grouped by team and finds the nearest one within a range.
 * AddTarget and RemoveTarget maintain the lists, and GetTarget scans one team's list linearly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENSARIO.Combat
{
   public class TargetFinder
   {
      /// <summary>
      /// Shared by all callers, with a team's list created on that team's first add.
      /// </summary>
      private static Dictionary<Team,List<ITargetable>> targets = new Dictionary<Team, List<ITargetable>>();

      public static void AddTarget(ITargetable target)
      {
         if (targets.ContainsKey(target.Team))
         {
            targets[target.Team].Add(target);
            return;
         }

         targets.Add(target.Team, new List<ITargetable>(){target});
      }
      
      public static void RemoveTarget(ITargetable target)
      {
         if (targets.ContainsKey(target.Team))
         {
            // An unregistered target leaves the list unchanged, and emptied lists stay in the
            // dictionary.
            targets[target.Team].Remove(target);
         }
      }

      public static ITargetable GetTarget(Transform transform,Team team,float range)
      {
         if (targets.ContainsKey(team) == false) return null;
         
         var list = targets[team];
			
         if (list.Count > 0)
         {
            ITargetable closest = null;
            var closestDistance = float.PositiveInfinity;
            foreach(ITargetable node in list)
            {
               var distance = Vector3.Distance(transform.position, node.Transform.position);
               // The strict check skips a target exactly at range, so range 10 and distance 10
               // gives null.
               if(distance < closestDistance && distance < range)
               {
                  closestDistance = distance;
                  closest = node;
               }
            }
            return closest;
         }
			
         return null;
      }
   }
}
