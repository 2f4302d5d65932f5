/*
 * Tracks one side's minifigs across a battle by moving them between an active list and a dead
 * list, with Kill and Revive each succeeding only when the minifig is in the list it leaves. The
 * starting roster is kept separately. A guest and later allies join the active list only, and the
 * first roster entry becomes leader.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class BattleTeam
    {
        public BattleTeam(List<MinifigAPController> minifigs, MinifigAPController guestMinifig = null)
        {
            // Both lists are copies, so later changes to the caller's list do not affect the team;
            // the original roster never includes the guest or allies.
            mOriginalMinifigs = new List<MinifigAPController>(minifigs);
            mActiveMinifigs = new List<MinifigAPController>(minifigs);

            if (guestMinifig is object)
            {
                mGuestMinifig = guestMinifig;
                mActiveMinifigs.Add(guestMinifig);
            }

            mDeadMinifigs = new List<MinifigAPController>();
            mAllyMinifigs = new List<MinifigAPController>();

            if (minifigs.Count > 0)
            {
                mLeader = minifigs[0];
            }
        }

        public bool Kill(MinifigAPController minifig)
        {
            if (mActiveMinifigs.Contains(minifig))
            {
                mActiveMinifigs.Remove(minifig);
                mDeadMinifigs.Add(minifig);
                return true;
            }

            return false;
        }

        public bool Revive(MinifigAPController minifig)
        {
            if (mDeadMinifigs.Contains(minifig))
            {
                mDeadMinifigs.Remove(minifig);
                mActiveMinifigs.Add(minifig);
                // Effects are reset only for a successful revive.
                minifig.EffectsManager.ResetEffectsOnRevive();
                return true;
            }

            return false;
        }

        public bool HasQueuedRevives()
        {
            // True when any dead minifig is flagged to revive.
            return mDeadMinifigs.Where(fig => fig.WillRevive).Count() > 0;
        }

        public void DestroyTeam()
        {
            // Only dead minifigs' GameObjects are destroyed here. Afterwards the active and dead
            // lists are null, so ActiveMinifigs and DeadMinifigs return null, and Contains or
            // AllMinifigs throw.
            mDeadMinifigs?.ForEach(mf => { mf.GameObject.Destroy(); });
            mActiveMinifigs = null;
            mDeadMinifigs = null;
            mLeader = null;
        }

        public void AddAllies(List<MinifigAPController> allies)
        {
            // The caller's list is stored as given, not copied, and a later call replaces the ally
            // set while the earlier allies stay active.
            mAllyMinifigs = allies;
            mActiveMinifigs.AddRange(mAllyMinifigs);
        }

        public bool Contains(MinifigAPController minifig) => mActiveMinifigs.Concat(mDeadMinifigs).Contains(minifig);

        public IReadOnlyList<MinifigAPController> ActiveMinifigs { get { return mActiveMinifigs; } }
        public IReadOnlyList<MinifigAPController> DeadMinifigs { get { return mDeadMinifigs; } }

        public IEnumerable<MinifigAPController> AllyMinifigs { get { return mAllyMinifigs; } }

        public MinifigAPController GuestMinifig { get { return mGuestMinifig; } }

        public IEnumerable<MinifigAPController> DeadAllies { get { return DeadMinifigs.Where(f => AllyMinifigs.Contains(f)); } }

        public IEnumerable<MinifigAPController> AllMinifigs { get { return mActiveMinifigs.Concat(mDeadMinifigs); } }

        public IEnumerable<MinifigAPController> OriginalMinifigs { get { return mOriginalMinifigs; } }

        public MinifigAPController Leader { get { return mLeader; } }

        private List<MinifigAPController> mOriginalMinifigs;
        private List<MinifigAPController> mActiveMinifigs;
        private List<MinifigAPController> mDeadMinifigs;

        private List<MinifigAPController> mAllyMinifigs;

        private MinifigAPController mLeader;
        private MinifigAPController mGuestMinifig;
    }
}
