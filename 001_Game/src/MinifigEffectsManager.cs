/*
 * Tracks every effect on one minifig during the action phase: stacked status effects, the
 * trigger-driven effects they carry, passive effects, immunities, named counters and pending
 * attribute modifiers. An incoming AbilityEffectReport enters through ApplyEffectReport, which
 * stores status effects, runs instant effects and then fires damage triggers, while StartTurn and
 * EndTurn proc turn-triggered effects and count down durations. Stat changes from effects
 * accumulate in AttributeModifiers and set ShouldReApplyStats, and they reach the attributes only
 * when ApplyAttributeBonuses is called. Priority status effects that change the same stat form one
 * group in which only the highest type counts, the others being suspended by cancelling their
 * modifiers. Events report each addition, refresh and removal to listeners.
 */
using Game;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;
using static UserInterface.Easing;

namespace Game
{
    public class MinifigEffectsManager
    {
        /// <summary>
        /// Raised after a newly stored status effect with Positive alignment; the Negative and
        /// Neutral events below follow the same rule. Refreshing a type already at its maximum
        /// stacks raises none of them.
        /// </summary>
        public EventHandler<MinifigAPController> OnNewPositiveEffect;
        public EventHandler<MinifigAPController> OnNewNegativeEffect;
        public EventHandler<MinifigAPController> OnNewNeutralEffect;
        /// <summary>
        /// Raised at the end of every RemoveStatusEffect(ActiveStatusEffect) call, after
        /// OnStatusEffectRemoved, and carries the owning controller rather than the removed effect.
        /// </summary>
        public EventHandler<MinifigAPController> OnStatusEffectRemovedPassives;
        public EventHandler<MinifigStatusEffectsEventArgs> OnStatusEffectRemoved;
        /// <summary>
        /// Raised for newly stored status effects, for refreshes at max stacks, and for each effect
        /// whose duration a tick counted down.
        /// </summary>
        public EventHandler<MinifigStatusEffectsEventArgs> OnStatusEffectAddedOrUpdated;

        /// <summary>
        /// Carry the effect lists handled by ReconcileNewEffects and ReconcileExpiredEffects,
        /// raised after their stat modifiers have been adjusted.
        /// </summary>
        public EventHandler<MinifigEffectsEventArgs> OnEffectsAdded;
        public EventHandler<MinifigEffectsEventArgs> OnEffectsRemoved;

        /// <summary>
        /// The last status effect actually stored; a refresh at max stacks does not update it.
        /// </summary>
        public ActiveStatusEffect LastStatusEffectApplied { get; private set; }

        /// <summary>
        /// Type of the most recently removed status effect; it keeps its value until the next
        /// removal.
        /// </summary>
        public StatusEffectType LastStatusEffectRemoved { get; private set; }

        /// <summary>
        /// Set by every change to AttributeModifiers and by MarkDirty; only ApplyAttributeBonuses
        /// clears it.
        /// </summary>
        public bool ShouldReApplyStats { get; private set; }

        public List<ActiveStatusEffect> ProtectedNewEffects { get; private set; } = new List<ActiveStatusEffect>();//a container to prevent turn-end tick effects on status effects added this turn

        /// <summary>
        /// Status effects with an OnTakeDamage tick type applied during the current report.
        /// ApplyEffectReport empties it once damage triggers have run, so the hit that applied them
        /// neither procs nor ticks them.
        /// </summary>
        public List<ActiveStatusEffect> ProtectedOnDamageEffects { get; private set; } = new List<ActiveStatusEffect>();

        /// <summary>
        /// The minifig these effects act on; HP, attributes, abilities and turn charge are all
        /// changed through it.
        /// </summary>
        MinifigAPController Controller;

        /// <summary>
        /// Assailant of the latest report containing Damage; reports without damage leave it
        /// unchanged.
        /// </summary>
        public MinifigAPController LastAggressor;

        public AbilityEffectReport LastReport;

        /// <summary>
        /// Keyed by status effect type. For Additive effects the list holds every stack of that
        /// type. For Priority effects the list is a group of effects whose first triggers change
        /// the same stat with the same modifier, stored under one member's type, so a type can be
        /// present without being a key. Removal drops lists that become empty, and lookups rely on
        /// every stored list having a first element.
        /// </summary>
        public Dictionary<StatusEffectType, List<ActiveStatusEffect>> StatusEffects = new Dictionary<StatusEffectType, List<ActiveStatusEffect>>();//This will contain all effects

        /// <summary>
        /// Trigger-driven effects of the stored status effects, each with Parent pointing at its
        /// owner; turn, damage and lookup methods search this flat list.
        /// </summary>
        public List<ActiveEffect> ActiveEffects = new List<ActiveEffect>(); //This will contain all effects

        /// <summary>
        /// Passive effects are kept here rather than in ActiveEffects, so turn and damage triggers
        /// never proc them.
        /// </summary>
        public List<ActiveEffect> PassiveEffects { get; private set; } = new List<ActiveEffect>();

        /// <summary>
        /// Holds the placeholder keys created by ApplyStatusEffectImmunity(StatusEffectType).
        /// </summary>
        List<ActiveStatusEffect> PermanentEffectsContainer = new List<ActiveStatusEffect>();

        public List<ActiveEffect> SharedEffects { get; private set; } = new List<ActiveEffect>();

        /// <summary>
        /// Status effects that expired in the most recent CheckStatusEffectTick; emptied at the
        /// start of every tick, whatever its tick type.
        /// </summary>
        public List<ActiveStatusEffect> ExpiredEffects { get; private set; } = new List<ActiveStatusEffect>();

        /// <summary>
        /// Immunities keyed by the status effect that granted them, so removing that effect drops
        /// exactly the immunities it brought.
        /// </summary>
        public Dictionary<ActiveStatusEffect, List<StatusEffectType>> StatusEffectImmunities = new Dictionary<ActiveStatusEffect, List<StatusEffectType>>();

        public Dictionary<ActiveStatusEffect, List<AbilityEffectModifier>> EffectImmunities = new Dictionary<ActiveStatusEffect, List<AbilityEffectModifier>>();

        /// <summary>
        /// Named integer counters; a name absent from the dictionary reads as 0 through GetCounter.
        /// </summary>
        public Dictionary<string, int> Counters = new Dictionary<string, int>();

        /// <summary>
        /// Running totals of percentage and literal stat changes; a change added when an effect
        /// takes hold is undone by adding the opposite value when that effect is removed or
        /// suspended.
        /// </summary>
        public MinifigAttributeModifiers AttributeModifiers = new MinifigAttributeModifiers();

        /// <summary>
        /// Priority effects outranked by a higher type in their group; they stay stored, but their
        /// stat changes have been cancelled in AttributeModifiers.
        /// </summary>
        private List<ActiveStatusEffect> SuspendedEffects = new List<ActiveStatusEffect>();//Priority effects

        /// <summary>
        /// One manager serves one controller and reads and changes it throughout.
        /// </summary>
        public MinifigEffectsManager(MinifigAPController controller)
        {
            Controller = controller;
        }

        /// <summary>
        /// Starts the groundwork for all effect-related calculations 
        /// </summary>
        public void StartTurn()
        {
            //If the effect triggers at the beginning of a turn, proc it
            var turnStart = ActiveEffects.Where(e => e.Trigger == StatusEffectTriggerType.OnTurnStart).ToList();
            // Triggered effects proc before durations tick, so an effect whose status expires on
            // this tick still fires once.
            ProcEffects(turnStart);
            CheckStatusEffectTick(StatusEffectDurationTickType.OnTurnStart);
        }

        /// <summary>
        /// Ends all effect-related calculations for the current turn
        /// </summary>
        public void EndTurn()
        {
            //If the effect triggers at the end of a turn, proc it
            var turnEnd = ActiveEffects.Where(e => e.Trigger == StatusEffectTriggerType.OnTurnEnd).ToList();
            // End-of-turn procs also run before the tick; effects held in ProtectedNewEffects
            // still proc here, since that protection only spares their duration.
            ProcEffects(turnEnd);
            CheckStatusEffectTick(StatusEffectDurationTickType.OnTurnEnd);
        }

        /// <summary>
        /// Fires OnTakeDamage-triggered effects and ticks OnTakeDamage durations after a damaging
        /// report.
        /// </summary>
        private void OnTakeDamage()
        {
            var takeDamage = ActiveEffects.Where(e => e.Trigger == StatusEffectTriggerType.OnTakeDamage).ToList();
            // Drops triggers belonging to a status effect added by the same report, so a reaction
            // applied by this hit does not fire from it.
            takeDamage.RemoveAll(e => (ProtectedOnDamageEffects.Find(a=>a.Effects.Contains(e))!=null));
            ProcEffects(takeDamage);
            CheckStatusEffectTick(StatusEffectDurationTickType.OnTakeDamage);
        }

        /// <summary>
        /// Immunity filtering removes matching entries from the caller's list in place, then each
        /// remaining effect is proced in order.
        /// </summary>
        private void ProcEffects(List<ActiveEffect> effects)
        {
            ClearEffectImmunities(effects);
            effects.ForEach((e) => ProcEffect(e));
        }

        /// <summary>
        /// Counts down each stored status effect whose tick type matches, procs the OnEffectExpired
        /// triggers of those that run out while they are still stored, removes them, and then
        /// reports the survivors as updated.
        /// </summary>
        private void CheckStatusEffectTick(StatusEffectDurationTickType type)
        {
            ExpiredEffects.Clear();
            //First grab all the effects we must tick
            var effectsToTick = new List<ActiveStatusEffect>();
            foreach (var element in StatusEffects.Values)
            {
                foreach (var effect in element)
                {
                    if (effect.Data.DurationTickType == type)
                        effectsToTick.Add(effect);
                }
            }
            //This is to ensure effects last until their non-current turn (wouldnt expect all of these)
            //For example, For an effect initiated at end of turn,
            //it can only remove itself at the end of the next turn
            if (type == StatusEffectDurationTickType.OnTurnEnd)
                effectsToTick.RemoveAll((e) => ProtectedNewEffects.Contains(e));
            // Effects applied in the current report are spared the damage tick of that same
            // report.
            if (type == StatusEffectDurationTickType.OnTakeDamage)
                effectsToTick.RemoveAll((e) => ProtectedOnDamageEffects.Contains(e));


            // Durations are decremented inside TickStatusEffects on the stored instances
            // themselves.
            var ticked = TickStatusEffects(effectsToTick, out var expired);

            ExpiredEffects.AddRange(expired);

            var expiredEffects = new List<ActiveEffect>();

            foreach(var status in expired)
            {
                expiredEffects.AddRange(status.Effects.Where(e => e.Trigger == StatusEffectTriggerType.OnEffectExpired).ToList());
            }

            // Expiry triggers run before removal, while the status effect and its Parent links are
            // still in place.
            ProcEffects(expiredEffects);

            // Removal reverses the OnEffectApplied stat changes and raises the removal events for
            // each expired effect.
            expired.ForEach(e => RemoveStatusEffect(e));

            ticked.ForEach(e => {
                OnStatusEffectAddedOrUpdated?.Invoke(this, new MinifigStatusEffectsEventArgs(e));
            });
        }

        /// <summary>
        /// Decrements each active status effect by 1
        /// </summary>
        /// <param name="effectList">The list of active effects we want to decrement by a turn</param>
        /// <returns>The updated, non-expired, list of effects</returns>
        private List<ActiveStatusEffect> TickStatusEffects(List<ActiveStatusEffect> effectList, out List<ActiveStatusEffect> expired)
        {
            List<ActiveStatusEffect> ticked = new List<ActiveStatusEffect>();
            expired = new List<ActiveStatusEffect>();

            foreach (var effect in effectList)
            {
                // Duration 3 becomes 2 and is reported as ticked; duration 1 goes to expired
                // without being decremented; a duration of zero or below falls through to the last
                // branch, is reported as ticked and never changes, so it cannot expire by ticking.
                if (effect.Duration - 1 > 0)
                {
                    ticked.Add(effect);
                    effect.Duration--;
                }
                else if (effect.Duration - 1 == 0)
                {
                    expired.Add(effect);
                }
                else
                {
                    ticked.Add(effect);
                }
            }
            effectList = ticked;
            return ticked;
        }

        /// <summary>
        /// This will mark to update the attribute calculations at next GameObject step
        /// </summary>
        public void MarkDirty()
        {
            // Only sets the flag; nothing is recalculated until ApplyAttributeBonuses runs.
            ShouldReApplyStats = true;
        }

        /// <summary>
        /// Applies our attribute modifiers to our attributes, equipped items and natural growth must be handled elsewhere. This should be called at the end of our steps.
        /// </summary>
        /// <param name="minifigAttributes"></param>
        public MinifigAttributes ApplyAttributeBonuses(MinifigAttributes minifigAttributes)
        {
            // The flag is cleared before applying, so any change made after this call raises it
            // again for the next application.
            ShouldReApplyStats = false;
            return AttributeModifiers.Apply(minifigAttributes);
        }

        /// <summary>
        /// Applies our new status effects to our active status effects
        /// </summary>
        /// <param name="effects"></param>
        public void ApplyStatusEffects(List<ActiveStatusEffect> effects)
        {
            // Status effects blocked by current immunities are removed from the caller's list in
            // place, with one floating label shown for each granting effect that blocked anything.
            ClearStatusEffectImmunities(effects);

            foreach (var statusEffect in effects)
            {
                // For a Priority type stored inside another type's group this is the size of the
                // whole group. Example: MaxStacks 3 with three stacks stored gives 3 >= 3, so the
                // incoming effect only refreshes the stored duration and is otherwise discarded.
                var stackAmount = GetStatusEffectStackAmount(statusEffect.Data.Type);
                //If this is already at max stacks then dont add it
                if (stackAmount >= statusEffect.Data.MaxStacks)//So we go off of the effect type to determine our stack count
                {
                    RefreshDuration(statusEffect);
                    OnStatusEffectAddedOrUpdated?.Invoke(this, new MinifigStatusEffectsEventArgs(statusEffect));
                    continue;
                }

                // Immunities and dispels take effect only for effects that are actually stored,
                // not for refreshes.
                statusEffect.Data.StatusEffectImmunities.ForEach((e) => ApplyStatusEffectImmunity(statusEffect, e));
                statusEffect.Data.EffectImmunities.ForEach((e) => ApplyEffectImmunity(statusEffect, e));

                // Dispels use the type overload, which removes the whole list under that key or
                // the whole Priority group containing that type.
                statusEffect.Data.Dispels.ForEach((e) => RemoveStatusEffect(e));

                //First, we deal with any instant effects that the status effect may want
                foreach (var effect in statusEffect.Effects)
                {
                    // Parent lets RemoveStatusEffectWithActiveEffect and the OnTakeDamage filter
                    // find the owner. Only OnEffectApplied effects change stats at this point;
                    // other triggers wait for their proc.
                    effect.Parent = statusEffect;
                    ActiveEffects.Add(effect);
                    if (effect.Trigger == StatusEffectTriggerType.OnEffectApplied)
                        ReconcileNewEffects(new List<ActiveEffect> { effect });
                }

                if (statusEffect.Data.SubType == StatusEffectSubType.Additive)
                {
                    if (!StatusEffects.ContainsKey(statusEffect.Data.Type))
                    {
                        var list = new List<ActiveStatusEffect>();
                        list.Add(statusEffect);
                        StatusEffects.Add(statusEffect.Data.Type, list);
                    }
                    else
                    {
                        StatusEffects[statusEffect.Data.Type].Add(statusEffect);
                    }
                }
                else if (statusEffect.Data.SubType == StatusEffectSubType.Priority)
                {
                    // Priority effects need at least one trigger, since First throws on an empty
                    // sequence; the first trigger's Effect and Stat decide which group the effect
                    // joins.
                    var trigger = statusEffect.Data.Triggers.First();

                    bool replaced = false;

                    // A type with no key of its own looks for an existing group that changes the
                    // same stat in the same way.
                    if (!StatusEffects.ContainsKey(statusEffect.Data.Type))
                    {
                        // Adding to a stored list inside this loop is allowed because no key is
                        // added or removed before the break.
                        foreach (var element in StatusEffects)
                        {
                            var other = element.Value.First().Data;

                            if (other.SubType == StatusEffectSubType.Priority
                                && other.Triggers.First().Effect == trigger.Effect
                                && other.Triggers.First().Stat == trigger.Stat)
                            {
                                // The group's highest type is its last member after sorting by
                                // type. Example: a group holding types 4 and 7 and a new type 9: 9
                                // > 7, so the type 7 effect is suspended, while a new type 5 would
                                // be suspended itself. Either way the new effect joins the group
                                // under the existing key.
                                var top = element.Value.OrderBy(x => x.Data.Type).Last();
                                // Suspension subtracts the modifiers already added when the new
                                // effect's OnEffectApplied triggers were reconciled above, so the
                                // outranked effect's stat change nets to zero.
                                SuspendPriorityEffect(statusEffect.Data.Type > top.Data.Type ? top : statusEffect);
                                StatusEffects[element.Key].Add(statusEffect);
                                replaced = true;

                                break;
                            }
                        }
                    }

                    // If this type already has its own key, the effect joins that list. Otherwise,
                    // when no matching group exists, it starts a new list under its own type.
                    if (!replaced)
                    {
                        if (StatusEffects.ContainsKey(statusEffect.Data.Type))
                        {
                            StatusEffects[statusEffect.Data.Type].Add(statusEffect);
                        }
                        else
                        {
                            var list = new List<ActiveStatusEffect>();
                            list.Add(statusEffect);
                            StatusEffects.Add(statusEffect.Data.Type, list);
                        }
                    }
                }

                LastStatusEffectApplied = statusEffect;

                OnStatusEffectAddedOrUpdated?.Invoke(this, new MinifigStatusEffectsEventArgs(statusEffect));

                if (statusEffect.Data.Alignment == StatusEffectAlignmentType.Positive)
                    OnNewPositiveEffect?.Invoke(this, Controller);
                if (statusEffect.Data.Alignment == StatusEffectAlignmentType.Negative)
                    OnNewNegativeEffect?.Invoke(this, Controller);
                if (statusEffect.Data.Alignment == StatusEffectAlignmentType.Neutral)
                    OnNewNeutralEffect?.Invoke(this, Controller);

                // Marks the new effect so the tick that coincides with its application does not
                // shorten it.
                TryProtectNewEffect(statusEffect);
            }
        }

        /// <summary>
        /// Removes a status effect from the list of active status effects
        /// </summary>
        /// <param name="statusEffect"></param>
        public void RemoveStatusEffect(ActiveStatusEffect statusEffect)
        {
            // A null argument, such as the Parent of a detached effect, is ignored.
            if (statusEffect == null)
                return;

            // Immunities granted by this effect end with it.
            RemoveStatusEffectImmunities(statusEffect);
            RemoveEffectImmunities(statusEffect);

            // Detaches each owned effect so turn triggers and lookups stop seeing it.
            foreach (var effect in statusEffect.Effects)
            {
                ActiveEffects.Remove(effect);
                effect.Parent = null;
            }

            // Only OnEffectApplied effects had their stat changes added in ApplyStatusEffects, so
            // only they are reversed here.
            ReconcileExpiredEffects(statusEffect.Effects.Where(e => e.Trigger == StatusEffectTriggerType.OnEffectApplied).ToList());

            if (statusEffect.Data.SubType == StatusEffectSubType.Additive)
            {
                // Stacks of an Additive type share one key; the key goes when the last stack
                // leaves, which keeps every stored list non-empty.
                StatusEffects[statusEffect.Data.Type].Remove(statusEffect);
                if (!StatusEffects[statusEffect.Data.Type].Any())
                {
                    StatusEffects.Remove(statusEffect.Data.Type);
                }
            }
            else if (statusEffect.Data.SubType == StatusEffectSubType.Priority)
            {
                // This effect's type owns a key, so the effect sits in the list stored under it.
                if (StatusEffects.ContainsKey(statusEffect.Data.Type))
                {
                    StatusEffects[statusEffect.Data.Type].Remove(statusEffect);
                    var highestType = StatusEffectType.None;
                    // Finds the highest remaining type and, for each remaining member, passes the
                    // lower of that member and the removed effect to ReinstatePriorityEffect,
                    // which acts only on suspended effects. Example: removing type 9 from a group
                    // holding a suspended type 7 restores type 7's stat changes.
                    foreach (var other in StatusEffects[statusEffect.Data.Type])
                    {
                        if(highestType==StatusEffectType.None || other.Data.Type>highestType)
                        {
                            highestType = other.Data.Type;
                        }
                        ReinstatePriorityEffect(statusEffect.Data.Type > other.Data.Type ? other : statusEffect);
                    }
                    var currentType = statusEffect.Data.Type;

                    if (!StatusEffects[currentType].Any())
                    {
                        StatusEffects.Remove(currentType);
                    }
                    else if (StatusEffects[currentType].Where(x => x.Data.Type == currentType).Count() == 0)
                    {
                        var l = StatusEffects[currentType];
                        StatusEffects.Remove(currentType);
                        StatusEffects.Add(highestType, l);
                    }
                }
                else
                {
                    // The effect sits in a group keyed by another type; the group is found again
                    // by the first trigger's Effect and Stat, as in ApplyStatusEffects.
                    var trigger = statusEffect.Data.Triggers.First();
                    // A snapshot is iterated because the loop may remove a key from StatusEffects.
                    var stacks = StatusEffects.ToList();
                    foreach (var element in stacks)
                    {
                        var otherPriorities = element.Value.First().Data;

                        if (otherPriorities.SubType == StatusEffectSubType.Priority
                            && otherPriorities.Triggers.First().Effect == trigger.Effect
                            && otherPriorities.Triggers.First().Stat == trigger.Stat)
                        {
                            // If the removed effect outranks the group's first member, that member
                            // is reinstated; otherwise the removed effect itself is passed, which
                            // has an effect only if it was suspended.
                            ReinstatePriorityEffect(statusEffect.Data.Type > otherPriorities.Type ? element.Value.First() : statusEffect);
                            StatusEffects[element.Key].Remove(statusEffect);

                            if (!StatusEffects[element.Key].Any())
                                StatusEffects.Remove(element.Key);
                            break;
                        }
                    }
                }
            }

            //Notify all listeners that this effect has been removed
            OnStatusEffectRemoved?.Invoke(this, new MinifigStatusEffectsEventArgs(statusEffect));

            LastStatusEffectRemoved = statusEffect.Data.Type;

            OnStatusEffectRemovedPassives?.Invoke(this, Controller);

            statusEffect = null;
        }

        /// <summary>
        /// Removes a status effect from the list of active status effects by looking at the priority type
        /// </summary>
        /// <param name="statusEffect"></param>
        public void RemoveStatusEffect(StatusEffectType statusEffect)
        {
            // Looks the type up as a key first; otherwise it removes the entire Priority group
            // containing a member of that type, members of other types included.
            if (StatusEffects.ContainsKey(statusEffect))
            {
                // Copies are iterated because each removal edits the stored list and may remove
                // its key.
                var listCopy = StatusEffects[statusEffect].ToList();
                foreach (var e in listCopy)
                {
                    RemoveStatusEffect(e);
                }
            }
            else
            {
                var statusEffects = StatusEffects.ToList();
                foreach (var element in statusEffects)
                {
                    var otherPriorities = element.Value.First().Data;

                    if (otherPriorities.SubType == StatusEffectSubType.Priority)
                    {
                        if(element.Value.Find(x=>x.Data.Type==statusEffect)!=null)
                        {
                            var listCopy = element.Value.ToList();
                            foreach (var effect in listCopy)
                            {
                                RemoveStatusEffect(effect);
                            }
                            // Only the first group that contains the type is cleared.
                            return;
                        }
                        
                    }
                }
            }
        }

        public void RemoveStatusEffectWithActiveEffect(AbilityEffectModifier effect)
        {
            // Removes the whole status effect that owns the first active effect with this
            // modifier, found through its Parent.
            ActiveEffect f = ActiveEffects.Find(e => e.Type == effect);
            if(f!=null)
                RemoveStatusEffect(f.Parent);
        }

        /// <summary>
        /// Cancels a Priority effect's stat changes while it stays stored. StatUp adds the negated
        /// value and StatDown the positive one, the reverse of ReconcileNewEffects; example: a
        /// StatUp of 20 added as +20 is cancelled by adding -20. The Contains check keeps a second
        /// suspension from subtracting twice.
        /// </summary>
        private void SuspendPriorityEffect(ActiveStatusEffect effect)
        {
            if (!SuspendedEffects.Contains(effect))
            {
                SuspendedEffects.Add(effect);
                foreach (var subEffect in effect.Effects)
                {
                    if (subEffect.Type == AbilityEffectModifier.StatUp || subEffect.Type == AbilityEffectModifier.StatDown)
                    {
                        var val = subEffect.Type == AbilityEffectModifier.StatUp ? -subEffect.Value : subEffect.Value;
                        ShouldReApplyStats = true;
                        AttributeModifiers.AddStatModifier(subEffect.ModifiedAttribute, val);
                    }
                    else if (subEffect.Type == AbilityEffectModifier.StatUpLiteral || subEffect.Type == AbilityEffectModifier.StatDownLiteral)
                    {
                        var val = subEffect.Type == AbilityEffectModifier.StatUpLiteral ? -subEffect.Value : subEffect.Value;
                        ShouldReApplyStats = true;
                        AttributeModifiers.AddLiteralStatModifier(subEffect.ModifiedAttribute, val);
                    }
                }
            }
        }

        /// <summary>
        /// Undoes SuspendPriorityEffect by adding the original signed values back; an effect not in
        /// SuspendedEffects is left alone, so calling this on an active effect changes nothing.
        /// </summary>
        private void ReinstatePriorityEffect(ActiveStatusEffect effect)
        {
            if (SuspendedEffects.Contains(effect))
            {
                SuspendedEffects.Remove(effect);
                foreach (var subEffect in effect.Effects)
                {
                    if (subEffect.Type == AbilityEffectModifier.StatUp || subEffect.Type == AbilityEffectModifier.StatDown)
                    {
                        var val = subEffect.Type == AbilityEffectModifier.StatUp ? subEffect.Value : -subEffect.Value;
                        ShouldReApplyStats = true;
                        AttributeModifiers.AddStatModifier(subEffect.ModifiedAttribute, val);
                    }
                    else if (subEffect.Type == AbilityEffectModifier.StatUpLiteral || subEffect.Type == AbilityEffectModifier.StatDownLiteral)
                    {
                        var val = subEffect.Type == AbilityEffectModifier.StatUpLiteral ? subEffect.Value : -subEffect.Value;
                        ShouldReApplyStats = true;
                        AttributeModifiers.AddLiteralStatModifier(subEffect.ModifiedAttribute, val);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a status effect arrives at max stacks: the stored instance takes the incoming
        /// duration only if it is longer. Example: stored 2 and incoming 3 gives 3, while incoming
        /// 1 leaves 2.
        /// </summary>
        private void RefreshDuration(ActiveStatusEffect statusEffect)
        {
            var currentType = statusEffect.Data.Type;
            ActiveStatusEffect e = null;
            if (statusEffect.Data.SubType == StatusEffectSubType.Additive)
            {
                if (StatusEffects.ContainsKey(currentType))
                {
                    // For Additive stacks only the most recently added stack is extended.
                    e = StatusEffects[currentType].Last();

                    if (e != null)
                    {
                        if (statusEffect.Duration > e.Duration)
                        {
                            StatusEffects[currentType].Last().Duration = statusEffect.Duration;
                        }
                    }
                }
            }
            else
            {
                if (StatusEffects.ContainsKey(currentType))
                {

                    // Within a Priority list, the member whose type matches the key is the one
                    // refreshed.
                    e = StatusEffects[currentType].Find(x=>x.Data.Type==currentType);

                    if (e != null)
                    {
                        if (statusEffect.Duration > e.Duration)
                        {
                            StatusEffects[currentType][StatusEffects[currentType].FindIndex(x => x.Data.Type == currentType)].Duration = statusEffect.Duration;
                        }
                    }
                }
                else
                {
                    // When the type is reachable only through another group, the first member of
                    // each group matching the first trigger's Effect and Stat is extended, and e
                    // ends as the last one found.
                    var trigger = statusEffect.Data.Triggers.First();

                    foreach (var element in StatusEffects)
                    {
                        var otherPriorities = element.Value.First().Data;

                        if (otherPriorities.SubType == StatusEffectSubType.Priority
                            && otherPriorities.Triggers.First().Effect == trigger.Effect
                            && otherPriorities.Triggers.First().Stat == trigger.Stat)
                        {
                            e = element.Value.First();

                            if (e != null)
                            {
                                if (statusEffect.Duration > e.Duration)
                                {
                                    StatusEffects[element.Key].First().Duration = statusEffect.Duration;
                                }
                            }
                        }
                    }
                }
            }

            // The refreshed instance is protected like a new one, so its renewed duration is not
            // cut by the current tick.
            TryProtectNewEffect(e);

        }

        /// <summary>
        /// Protects a turn-end effect only when this minifig is the attacker of the current turn,
        /// so the end of its own turn does not count against it; OnTakeDamage effects are protected
        /// every time, until the current report finishes.
        /// </summary>
        private void TryProtectNewEffect(ActiveStatusEffect statusEffect)
        {

            if (statusEffect.Data.DurationTickType == StatusEffectDurationTickType.OnTurnEnd)
            {
                var apm = ActionPhaseManager.Instance;

                if (apm.CurrentTurn != null && apm.CurrentTurn.mAttacker == Controller)
                    ProtectedNewEffects.Add(statusEffect);
            }

            if (statusEffect.Data.DurationTickType == StatusEffectDurationTickType.OnTakeDamage)
            {
                ProtectedOnDamageEffects.Add(statusEffect);
            }
        }

        /// <summary>
        /// Status effects are stored first so TryProtectNewEffect can shield OnTakeDamage effects
        /// from this hit; instant effects run next, damage triggers fire last, and the protection
        /// list is then emptied so the following report can trigger them.
        /// </summary>
        public void ApplyEffectReport(AbilityEffectReport report)
        {
            bool damaged = false;
            // Damage is detected from the report's modifier list, not from any change in HP.
            if (report.Modifiers.Contains(AbilityEffectModifier.Damage))
            {
                LastAggressor = report.Assailant;
                damaged = true;
            }
            LastReport = report;

            ApplyStatusEffects(report.StatusEffects);

            // ToList gives ApplyNewEffects a list that ClearEffectImmunities can filter in place.
            var effects = report.GetActiveEffects().ToList();

            ApplyNewEffects(effects);

            //Notify everyone that we have been dmged
            if (damaged)
            {
                OnTakeDamage();
            }

            ProtectedOnDamageEffects.Clear();
        }

        /// <summary>
        /// Report effects are not added to ActiveEffects: after immunity filtering each one runs
        /// its instant action once, and then their stat changes are applied through
        /// ReconcileNewEffects.
        /// </summary>
        public void ApplyNewEffects(List<ActiveEffect> effects)
        {
            ClearEffectImmunities(effects);
            //Now, we need to add any new effects to our contained effects
            //At one time we will deal with any instant effects that the report may want (damage,etc..)

            foreach (var effect in effects)
            {
                ApplyInstantEffect(effect);
            }
            ReconcileNewEffects(effects);
        }

        /// <summary>
        /// Essentially just clears the calculations done by the newly expired active effects
        /// </summary>
        /// <param name="effects"></param>
        private void ReconcileExpiredEffects(List<ActiveEffect> effects)
        {
            // Each stat change is added back with the sign opposite to ReconcileNewEffects.
            // Example: a StatDown of 15 was added as -15 and is undone with +15.
            foreach (var effect in effects)
            {
                //First check if we have any stat modifiers
                if (effect.Type == AbilityEffectModifier.StatUp || effect.Type == AbilityEffectModifier.StatDown)
                {
                    //Swap the multiplier because we are removing a status effect
                    var val = effect.Type == AbilityEffectModifier.StatUp ? -effect.Value : effect.Value;
                    ShouldReApplyStats = true;
                    AttributeModifiers.AddStatModifier(effect.ModifiedAttribute, val);
                }
                if (effect.Type == AbilityEffectModifier.StatUpLiteral || effect.Type == AbilityEffectModifier.StatDownLiteral)
                {
                    var val = effect.Type == AbilityEffectModifier.StatUpLiteral ? -effect.Value : effect.Value;
                    ShouldReApplyStats = true;
                    AttributeModifiers.AddLiteralStatModifier(effect.ModifiedAttribute, val);
                }
                //Make sure HP doesnt exceed MaxHP if its a literal because it wont grab MaxHP til applied at end of turn
                if (effect.ModifiedAttribute == MinifigAttributeId.MaxHP)
                    Controller.SetHP(Controller.HP);

                if (effect.Type == AbilityEffectModifier.Taunt)
                {
                    ActionPhaseManager.Instance.OnForcedTargetActivated(Controller, AbilityEffectModifier.Taunt, true);
                }

            }
            OnEffectsRemoved?.Invoke(this, new MinifigEffectsEventArgs(effects));
        }

        private void ReconcileNewEffects(List<ActiveEffect> effects)
        {
            // MaxHP is read once before the loop, so each MaxHP increase in this batch scales HP
            // by the ratio of the current attribute to this starting value. Example: start 100,
            // attribute now 200, HP 40 gives a multiplier of 2 and HP 80.
            var prevMaxHP = Controller.Attributes[MinifigAttributeId.MaxHP];
            //Now do our comparisons of stats and update our attributes
            foreach (var effect in effects)
            {
                //First check if we have any stat modifiers
                if (effect.Type == AbilityEffectModifier.Stun)
                {
                    // Stun plays its sound when the effect lands, not when it is proced.
                    GameSoundManager.Instance.PlaySound("play_combat_stun");
                }
                if (effect.Type == AbilityEffectModifier.StatUp || effect.Type == AbilityEffectModifier.StatDown)
                {
                    var val = effect.Type == AbilityEffectModifier.StatUp ? effect.Value : -effect.Value;
                    ShouldReApplyStats = true;
                    AttributeModifiers.AddStatModifier(effect.ModifiedAttribute, val);
                }
                if (effect.Type == AbilityEffectModifier.StatUpLiteral || effect.Type == AbilityEffectModifier.StatDownLiteral)
                {
                    var val = effect.Type == AbilityEffectModifier.StatUpLiteral ? effect.Value : -effect.Value;
                    ShouldReApplyStats = true;
                    AttributeModifiers.AddLiteralStatModifier(effect.ModifiedAttribute, val);
                }
                //Make sure HP doesnt exceed MaxHP if its a literal because it wont grab MaxHP til applied at end of turn
                if (effect.ModifiedAttribute == MinifigAttributeId.MaxHP)
                {
                    // Lowering MaxHP re-sets HP to its current value, while raising it keeps the
                    // same share of health.
                    if (effect.Type == AbilityEffectModifier.StatDown || effect.Type == AbilityEffectModifier.StatDownLiteral)
                    {
                        Controller.SetHP(Controller.HP);
                    }
                    else if (effect.Type == AbilityEffectModifier.StatUp || effect.Type == AbilityEffectModifier.StatUpLiteral)//set proper percentage of new max HP
                    {
                        var multiplier = Controller.Attributes[MinifigAttributeId.MaxHP] / prevMaxHP;
                        var newhp = Controller.HP * multiplier;
                        Controller.SetHP(newhp);
                    }
                }
            }
            OnEffectsAdded?.Invoke(this, new MinifigEffectsEventArgs(effects));
        }

        /// <summary>
        /// Removes from the caller's list each status effect whose type any granting effect makes
        /// this minifig immune to. Each granting effect that blocks at least one entry shows one
        /// floating label, placed through GetScreenPosition.
        /// </summary>
        public void ClearStatusEffectImmunities(List<ActiveStatusEffect> effects)
        {
            StatusEffectImmunities.ForEach((pair) =>
            {
                var matching = effects.Where(e => pair.Value.Contains(e.Data.Type)).ToList();
                if (effects.RemoveAll((e) => pair.Value.Contains(e.Data.Type))>0)
                {
                    // The label is anchored a quarter unit above the minifig's world position and
                    // then moved by the fixed screen offset.
                    var imagePosition = GetScreenPosition(Controller.GameObject, Vector3.Up * 0.25f);
                    UIUtils.GenerateFloatingText(Localization.ACTIONPHASE.IMMUNE, new UIUtils.TextAnimationData()
                    {
                        Position = imagePosition,
                        Offset = new Vector2(0, -190),
                        FontSize = 48,
                        TextColor = Common.ColorUtils.Color32FromRGB(0xFFFFFF),
                        Font = "LuckiestGuy-Regular",
                        StrokeColor = Common.ColorUtils.Color32FromRGB(0x0073A9),
                        DurationMS = 750,
                        Scale = new Vector2(0.01f, 0.01f),
                        AnimationArgs = new TweenLiteArgs()
                        {
                            RotationZ = -10,
                            ScaleX = 1,
                            ScaleY = 1,
                            Ease = Elastic.EaseOut,
                        }
                    });
                };
            });
        }

        /// <summary>
        /// Same filtering for plain effects by modifier type, with no visual feedback; the caller's
        /// list is shortened in place.
        /// </summary>
        public void ClearEffectImmunities(List<ActiveEffect> effects)
        {
            EffectImmunities.ForEach((pair) =>
            {
                var matching = effects.Where(e => pair.Value.Contains(e.Type)).ToList();
                effects.RemoveAll((e) => pair.Value.Contains(e.Type));
            });
        }

        /// <summary>
        /// Screen size is divided by the UI root scale so the camera projects into unscaled UI
        /// coordinates. Example: a 1920x1080 screen at scale 2 gives a 960x540 space.
        /// </summary>
        public Vector2 GetScreenPosition(GameObject obj, Vector3 offset = default)
        {
            var scaleX = UIRootNode.Instance.Scale.X;
            var scaleY = UIRootNode.Instance.Scale.Y;
            Vector2 size = WorldExtensions.GetScreenSize(obj.World) / new Vector2(scaleX, scaleY);
            Vector2 screenPoint = obj.World.MainCamera.WorldToScreen(obj.WorldPosition + offset, size);
            return screenPoint;
        }

        /// <summary>
        /// Appends to the granting effect's list; a type added twice is stored twice, and any
        /// single entry is enough to block.
        /// </summary>
        public void ApplyStatusEffectImmunity(ActiveStatusEffect parent, StatusEffectType type)
        {
            if (StatusEffectImmunities.ContainsKey(parent))
            {
                StatusEffectImmunities[parent].Add(type);
            }
            else
            {
                StatusEffectImmunities.Add(parent, new List<StatusEffectType> { type });
            }
        }

        /// <summary>
        /// Grants an immunity with no real status effect behind it: the placeholder key is never
        /// stored in StatusEffects, so no tick, dispel or type-based removal reaches its entry.
        /// </summary>
        public void ApplyStatusEffectImmunity(StatusEffectType type)
        {
            var a = new ActiveStatusEffect();
            ApplyStatusEffectImmunity(a, type);
            PermanentEffectsContainer.Add(a);
        }

        private void RemoveStatusEffectImmunities(ActiveStatusEffect parent)
        {
            if (StatusEffectImmunities.ContainsKey(parent))
            {
                StatusEffectImmunities.Remove(parent);
            }
        }

        public void ApplyEffectImmunity(ActiveStatusEffect parent, AbilityEffectModifier type)
        {
            if (EffectImmunities.ContainsKey(parent))
            {
                EffectImmunities[parent].Add(type);
            }
            else
            {
                EffectImmunities.Add(parent, new List<AbilityEffectModifier> { type });
            }
        }

        private void RemoveEffectImmunities(ActiveStatusEffect parent)
        {
            if (EffectImmunities.ContainsKey(parent))
            {
                EffectImmunities.Remove(parent);
            }
        }

        /// <summary>
        /// Handles modifiers that act once and leave nothing stored. Counter, assist and bonus
        /// attack values are passed to ActionPhaseManager divided by 100, and Cleanse receives
        /// Value cast to int as a count of whole groups.
        /// </summary>
        private void ApplyInstantEffect(ActiveEffect effect)
        {
            //Check for cleanse
            if (effect.Type == AbilityEffectModifier.Cleanse)
                Cleanse((int)effect.Value);
            // Turn meter changes go through AddChargePercentage, with TurnMeterDown passing the
            // negated value.
            if (effect.Type == AbilityEffectModifier.TurnMeterUp)
                Controller.AddChargePercentage(effect.Value);
            if (effect.Type == AbilityEffectModifier.TurnMeterDown)
                Controller.AddChargePercentage(-effect.Value);
            if (effect.Type == AbilityEffectModifier.CooldownRefresh)
            {
                foreach (var e in Controller.AbilitiesComponent.Abilities)
                {
                    e.ReduceCooldown((int)effect.Value);
                }
            }
            // ReversePositive turns positive effects into their opposites; ReverseNegative does
            // the reverse.
            if (effect.Type == AbilityEffectModifier.ReversePositive || effect.Type == AbilityEffectModifier.ReverseNegative)
            {
                ReverseEffects(effect.Type == AbilityEffectModifier.ReversePositive);
            }
            if (effect.Type == AbilityEffectModifier.Counter)
            {
                ActionPhaseManager.Instance.HandleCounter(Controller, effect.Value / 100);
            }
            if (effect.Type == AbilityEffectModifier.AuxCounter)
            {
                ActionPhaseManager.Instance.HandleAuxCounter(Controller, effect.Value / 100);
            }
            if (effect.Type == AbilityEffectModifier.Assist)
            {
                ActionPhaseManager.Instance.HandleAssist(Controller, effect.Value / 100);
            }
            if (effect.Type == AbilityEffectModifier.RandomTargetAssist)
            {
                ActionPhaseManager.Instance.HandleRandomTargetAssist(Controller, effect.Value / 100);
            }
            if (effect.Type == AbilityEffectModifier.BonusAttack)
            {
                ActionPhaseManager.Instance.HandleBonusAttack(Controller, effect.Value / 100);
            }
        }

        /// <summary>
        /// Passive effects change stats once, at application, and stay outside ActiveEffects, so no
        /// trigger procs them and no status effect removal reverses them.
        /// </summary>
        public void ApplyPassiveEffect(ActiveEffect effect)
        {
            PassiveEffects.Add(effect);
            ReconcileNewEffects(new List<ActiveEffect> { effect });
        }

        /// <summary>
        /// Attaches an effect to a stored status effect of the given type and applies its stat
        /// change now; nothing happens if no instance of that type is found. It is not added to
        /// ActiveEffects, so triggers do not proc it, and its removal reverses it only if its
        /// trigger is OnEffectApplied.
        /// </summary>
        public void AddSharedEffect(ActiveEffect effect,StatusEffectType parent)
        {
            var se = GetStatusEffect(parent);
            if(se!=null)
            {
                se.Effects.Add(effect);
                ReconcileNewEffects(new List<ActiveEffect> { effect });
            }
        }

        /// <summary>
        /// Resolves one triggered effect: damage and healing kinds change HP directly, TimeBomb
        /// hits the whole team, and every other kind goes to ApplyInstantEffect.
        /// </summary>
        private void ProcEffect(ActiveEffect effect)
        {
            //Handle some special effects
            if (effect.Type == AbilityEffectModifier.Damage || effect.Type == AbilityEffectModifier.DamageNonLethal)
            {
                //If non-lethal, make sure we are not taking more damage than necessary
                if (effect.Type == AbilityEffectModifier.DamageNonLethal)
                {
                    // The clamp is written back into effect.Value, so later procs of the same
                    // effect start from the clamped amount. Example: HP 30 and Value 50 give 29,
                    // leaving 1 HP.
                    effect.Value = MathUtils.Clamp(effect.Value, 0, Controller.HP - 1);
                }
                Controller.TakeDamage(effect.Value,false,AbilityEffectModifier.Damage);
            }
            else if (effect.Type == AbilityEffectModifier.DamagePercent || effect.Type == AbilityEffectModifier.DamageNonLethalPercent)
            {
                //Caclulate our actual damage
                var val = (Controller.Attributes[MinifigAttributeId.MaxHP]) * (effect.Value / 100);
                //If non-lethal, make sure we are not taking more damage than necessary
                if (effect.Type == AbilityEffectModifier.DamageNonLethalPercent)
                {
                    // Percent values are shares of MaxHP, e.g. MaxHP 200 at Value 10 gives 20,
                    // which the non-lethal kind then caps at HP - 1.
                    val = MathUtils.Clamp(val, 0, Controller.HP - 1);
                }
                Controller.TakeDamage(val,false, AbilityEffectModifier.Damage);
            }
            else if (effect.Type == AbilityEffectModifier.Heal)
            {
                Controller.TakeHealing(effect.Value);
            }
            else if (effect.Type == AbilityEffectModifier.HealPercent)
            {
                //Caclulate our actual healing
                var val = (Controller.Attributes[MinifigAttributeId.MaxHP]) * (effect.Value / 100);

                Controller.TakeHealing(val);
            }
            else if (effect.Type == AbilityEffectModifier.TimeBomb)
            {
                //This is sort of a hacky edge-case, we are aggro target not the controller
                var targets = new List<MinifigAPController>(Controller.IsPlayerTeam ? ActionPhaseManager.Instance.PlayerControllers : ActionPhaseManager.Instance.EnemyControllers);
                // TimeBomb damages each member of this minifig's own team: the holder takes the
                // full value and every other member half, each computed against that member's own
                // attributes.
                foreach (var member in targets)
                {
                    double val;
                    if (member != Controller)//if not self, take half damage
                    {
                        val = AbilityProcessor.CalculateDamage(effect.Value / 2, effect.arg, member.Attributes);
                    }
                    else
                    {
                        val = AbilityProcessor.CalculateDamage(effect.Value, effect.arg, Controller.Attributes);
                    }
                    member.TakeDamage(val, false, AbilityEffectModifier.Damage);
                }

            }
            else//If its not damage or healing, then it is a status effect, and well pass it to our controller;
            {
                ApplyInstantEffect(effect);

                //if we are in an attack, just scrap the attack if we get killed (poison, etc..)
                if (Controller.HP < 0)
                {
                    // Only HP below zero triggers this, and the turn ends only if this minifig is
                    // its attacker and has not yet chosen an ability.
                    var turn = ActionPhaseManager.Instance.CurrentTurn;
                    if (turn != null && turn.Attacker == Controller && !turn.mAbilitySelected)
                    {
                        ActionPhaseManager.Instance.TurnManager.EndCurrentTurn();
                    }
                }
            }

        }

        /// <summary>
        /// A type counts as present if it owns a key holding a member of that type, or if any
        /// Priority group stores a member of it under another key.
        /// </summary>
        public bool HasStatusEffect(StatusEffectType effect)
        {
            if (StatusEffects.ContainsKey(effect))
            {
                if (StatusEffects[effect].Find(x=>x.Data.Type==effect)!=null)
                {
                    return true;
                }
            }
            var statusEffects = StatusEffects.ToList();
            foreach (var element in statusEffects)
            {
                var others = element.Value.First().Data;
                if (others.SubType == StatusEffectSubType.Priority)
                {
                    if (element.Value.Find(x => x.Data.Type == effect) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HasActiveEffect(AbilityEffectModifier effect)
        {
            return ActiveEffects.Find(e => e.Type == effect) != null;
        }

        /// <summary>
        /// Same search as HasStatusEffect, returning the first matching instance or null.
        /// </summary>
        public ActiveStatusEffect GetStatusEffect(StatusEffectType effect)
        {
            if (StatusEffects.ContainsKey(effect))
            {
                var found = StatusEffects[effect].Find(x => x.Data.Type == effect);

                if (found!=null)
                {
                    return found;
                }
            }
            var statusEffects = StatusEffects.ToList();
            foreach (var element in statusEffects)
            {
                var others = element.Value.First().Data;
                if (others.SubType == StatusEffectSubType.Priority)
                {
                    var z = element.Value.Find(x => x.Data.Type == effect);

                    if (z != null)
                    {
                        return z;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For a keyed type, the longest duration among its stacks; for a type inside a Priority
        /// group, the duration of the group's highest-type member, which may be a different type.
        /// Example: stacks of 2 and 4 turns give 4. An absent type gives 0.
        /// </summary>
        public int GetStatusEffectDuration(StatusEffectType effect)
        {
            if (StatusEffects.ContainsKey(effect))
            {
                var d = StatusEffects[effect].OrderBy(item => item.Duration);
                return d.Last().Duration;
            }
            var statusEffects = StatusEffects.ToList();
            foreach (var element in statusEffects)
            {
                var others = element.Value.First().Data;
                if (others.SubType == StatusEffectSubType.Priority)
                {
                    if (element.Value.Find(x => x.Data.Type == effect) != null)
                    {
                        var d = element.Value.OrderBy(item => item.Data.Type);
                        return d.Last().Duration;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// A keyed type reports its list's size; a type inside a Priority group reports the whole
        /// group's size, so the MaxStacks check in ApplyStatusEffects counts the group. An absent
        /// type gives 0.
        /// </summary>
        public int GetStatusEffectStackAmount(StatusEffectType effect)
        {
            if (ActiveEffects != null)
            {
                if (StatusEffects.ContainsKey(effect))
                {
                    return StatusEffects[effect].Count;
                }
                var statusEffects = StatusEffects.ToList();
                foreach (var element in statusEffects)
                {
                    var others = element.Value.First().Data;
                    if (others.SubType == StatusEffectSubType.Priority)
                    {
                        if (element.Value.Find(x => x.Data.Type == effect) != null)
                        {
                            return element.Value.Count;
                        }
                    }
                }
            }
            return 0;
        }

        public ActiveEffect GetEffect(AbilityEffectModifier effect)
        {
            return ActiveEffects?.FirstOrDefault(e => e.Type == effect);
        }

        private ActiveEffect GetEffectWithModifiedStat(AbilityEffectModifier effect, MinifigAttributeId attribute)
        {
            return ActiveEffects?.FirstOrDefault(e => e.Type == effect && e.ModifiedAttribute == attribute);
        }

        /// <summary>
        /// Removes whole Negative groups in dictionary enumeration order over a snapshot, counting
        /// each key as one however many stacks it holds; example: Cleanse(1) with three stacks of
        /// one negative type removes all three. Alignment is read from each list's first member.
        /// </summary>
        public void Cleanse(int numEffects)
        {
            var statusEffects = StatusEffects.ToList();
            foreach (var element in statusEffects)
            {
                if (element.Value.FirstOrDefault().Data.Alignment == StatusEffectAlignmentType.Negative && numEffects > 0)
                {
                    var listCopy = element.Value.ToList();
                    foreach (var effect in listCopy)
                    {
                        RemoveStatusEffect(effect);
                    }
                    numEffects--;
                }

            }
        }

        /// <summary>
        /// Mirror of Cleanse for Positive groups, with each key again counting as one.
        /// </summary>
        public void Debuff(int numEffects)
        {
            var statusEffects = StatusEffects.ToList();
            foreach (var element in statusEffects)
            {
                if (element.Value.FirstOrDefault().Data.Alignment == StatusEffectAlignmentType.Positive && numEffects>0)
                {
                    var listCopy = element.Value.ToList();
                    foreach (var effect in listCopy)
                    {
                        RemoveStatusEffect(effect);
                    }
                    numEffects--;
                }

            }
        }

        /// <summary>
        /// Removes every group except the one keyed ReviveToken; each removal still reverses stat
        /// changes and raises the removal events.
        /// </summary>
        public void ResetEffectsOnRevive()
        {
            var statusEffects = StatusEffects.ToList();
            foreach(var element in statusEffects)
            {
                if (element.Key != StatusEffectType.ReviveToken)
                {
                    var listCopy = element.Value.ToList();
                    foreach (var effect in listCopy)
                    {
                        RemoveStatusEffect(effect);
                    }
                }
            }
            
        }

        /// <summary>
        /// Replaces each stack in groups whose first member has the chosen alignment and a defined
        /// Opposite with a new instance of the opposite type, keeping its remaining duration and
        /// rebuilding its effects from that type's trigger data. The replacements go through
        /// ApplyStatusEffects before the originals are removed, so immunities and max stacks apply
        /// to them as to any new effect.
        /// </summary>
        public void ReverseEffects(bool positiveToNegative = true)
        {
            var alignmentType = positiveToNegative ? StatusEffectAlignmentType.Positive : StatusEffectAlignmentType.Negative;

            var toRemove = new List<ActiveStatusEffect>();

            var toAdd = new List<ActiveStatusEffect>();
            //First pass to queue up our flip
            foreach (var element in StatusEffects.Values)
            {
                var first = element.First();

                if (first.Data.Alignment == alignmentType && first.Data.Opposite != StatusEffectType.None)
                {
                    foreach (var e in element)
                    {
                        toRemove.Add(e);

                        //then create the new effect
                        var newEffect = new ActiveStatusEffect();
                        // The opposite type must be registered in StatusEffectManager's table,
                        // since the indexer is used directly.
                        newEffect.Data = StatusEffectManager.Instance.Effects[e.Data.Opposite];
                        newEffect.Duration = e.Duration;

                        //then recreate the effects based on the data
                        foreach (var dataEffects in newEffect.Data.Triggers)
                        {
                            newEffect.Effects.Add(new ActiveEffect()
                            {
                                Value = dataEffects.Value,
                                ModifiedAttribute = dataEffects.Stat,
                                Type = dataEffects.Effect,
                                Trigger = dataEffects.Trigger
                            });
                        }

                        toAdd.Add(newEffect);
                    }

                }
            }
            //Then apply our new effects
            ApplyStatusEffects(toAdd);
            //Then remove our old effects
            toRemove.ForEach((e) => RemoveStatusEffect(e));

        }

        /// <summary>
        /// Creates the counter or overwrites its value.
        /// </summary>
        public void SetCounter(string counter, int amount)
        {
            if (Counters.ContainsKey(counter))
            {
                Counters[counter] = amount;
            }
            else
            {
                Counters.Add(counter, amount);
            }
        }

        /// <summary>
        /// A missing counter reads as 0 because TryGetValue sets the out value to its default when
        /// the key is absent.
        /// </summary>
        public int GetCounter(string counter)
        {
            var val = 0;
            Counters.TryGetValue(counter, out val);
            return val;
        }

        /// <summary>
        /// Adds only to counters that already exist; an unknown name is ignored rather than started
        /// at the amount.
        /// </summary>
        public void IncrementCounter(string counter, int amount)
        {
            if (Counters.ContainsKey(counter))
            {
                Counters[counter] += amount;
            }
        }
    }
}
