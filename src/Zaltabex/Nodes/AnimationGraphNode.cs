/*
 * Builds two indexes over a set of animation records, one by start pose and one by ID, and uses
 * them to pair animations into two-link packs. An Initialize overload must run first, because it
 * stores the records and the global start pose and then calls UpdateCatalogues, which the pack
 * methods read. Every GetAnimationPacks overload ends in MakePacks, which picks the first links
 * from one start pose, or from every record, and pairs each with the animations starting at its
 * end pose. The static Is* helpers check reachability, dead ends, loops and chains over a plain
 * array and use no node state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions.NodeSystem;
using Zaltabex.Keepers;
using System.Linq;

namespace Zaltabex.Nodes
{
    public class AnimationGraphNode : NodeBase
    {
        /// <summary>
        /// Lists keep the input order of the records; a pose appears as a key only if some record
        /// starts from it.
        /// </summary>
        Dictionary<int, List<AnimationData>> startPoseCatalogue;
        /// <summary>
        /// For duplicate IDs the last record in the input wins.
        /// </summary>
        Dictionary<string, AnimationData> animationIDCatalogue;
        List<AnimationData> animationDatas;
        /// <summary>
        /// Null means packs with no explicit start pose are built from every record.
        /// </summary>
        int? globalStartPose;

        internal void Initialize(List<AnimationData> animationDatas, int? globalStartPose)
        {
            // The caller's list is kept, not copied, so later edits to it reach animationDatas but
            // not the indexes until UpdateCatalogues runs again.
            this.animationDatas = animationDatas;
            this.globalStartPose = globalStartPose;
            UpdateCatalogues();
        }

        internal void Initialize(AnimationData[] animationDatas, int? globalStartPose)
        {
            // The array is copied into a new list, so the caller's array can change without
            // affecting this node.
            this.animationDatas = new List<AnimationData>(animationDatas);
            this.globalStartPose = globalStartPose;
            UpdateCatalogues();
        }

        protected override void OnDebugGUI()
        {

        }

        protected override void OnFinalGUIStart()
        {

        }

        protected override void OnFinalGUIFinish()
        {

        }

        void UpdateCatalogues()
        {
            // Both indexes are rebuilt from scratch, so calling this again drops stale entries.
            animationIDCatalogue = new Dictionary<string, AnimationData>();
            startPoseCatalogue = new Dictionary<int, List<AnimationData>>();

            foreach (AnimationData animationData in animationDatas)
            {
                if (startPoseCatalogue.ContainsKey(animationData.startPose))
                {
                    startPoseCatalogue[animationData.startPose].Add(animationData);
                }
                else
                {
                    startPoseCatalogue.Add(animationData.startPose, new List<AnimationData> { animationData });
                }

                if (animationIDCatalogue.ContainsKey(animationData.animationID))
                {
                    animationIDCatalogue[animationData.animationID] = animationData;
                }
                else
                {
                    animationIDCatalogue.Add(animationData.animationID, animationData);
                }
            }
        }

        List<AnimationPack> MakePacks(int? startPose, bool endsWithSecondary)
        {
            List<AnimationPack> animationPacks = new List<AnimationPack>();

            // An explicit pose takes precedence over the global one; with both null, every record
            // is a candidate first link.
            if (startPose == null)
                startPose = globalStartPose;

            Debug.LogWarning("############");

            List<AnimationData> list;

            if (startPose == null)
                list = animationDatas;
            else
                list = startPoseCatalogue[(int)startPose];

            foreach (AnimationData data1 in list)
            {
                // Packs are always two links. A secondary first link is followed by every
                // animation starting at its end pose, grouped by the second link; a primary first
                // link is followed by a secondary starting at its end pose, grouped by the first
                // link. A first link whose end pose nothing starts from makes no pack.
                if (data1.secondary)
                {
                    if (!endsWithSecondary)
                    {
                        List<AnimationData> endAnimations;
                        if (!startPoseCatalogue.TryGetValue(data1.endPose, out endAnimations))
                            continue;
                        foreach (AnimationData data2 in endAnimations)
                        {
                            animationPacks.Add(new AnimationPack(new List<AnimationData> { data1, data2 }, true, data2.group));
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if (endsWithSecondary)
                    {
                        List<AnimationData> endAnimations = GetSecondaryAnimations(data1.endPose);
                        foreach (AnimationData data2 in endAnimations)
                        {
                            animationPacks.Add(new AnimationPack(new List<AnimationData> { data1, data2 }, true, data1.group));
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            return animationPacks;
        }

        /// <summary>
        /// True when the animation starts directly at startpose; otherwise falls back to the
        /// general reachability test.
        /// </summary>
        public static bool IsAnimationReachable(AnimationData[] animations, AnimationData animation, int startpose)
        {
            if (animation.startPose == startpose)
                return true;

            return IsAnimationReachable(animations, animation);
        }

        public static bool IsAnimationReachable(AnimationData[] animations, AnimationData animation)
        {
            // Secondaries are treated as always reachable.
            if (animation.secondary == true)
                return true;

            else
            {
                // A primary is reachable when some record ends at its start pose and that record
                // is primary, or is a secondary that some primary ends at. With P1 (pose 1 to 2),
                // S (2 to 3) and P2 (3 to 4), P2 is reachable through S, and S through P1.
                return animations.Any(data => data.endPose == animation.startPose && (!data.secondary || (data.secondary && animations.Any(sData => !sData.secondary && sData.endPose == data.startPose))));
            }
        }

        public static bool IsAnimationDeadend(AnimationData[] animations, AnimationData animation)
        {
            // Records that start and end at the same pose do not count, so an animation whose end
            // pose is only followed by such loops is a dead end.
            return !animations.Any(data => data.startPose == animation.endPose && data.startPose != data.endPose);
        }

        public static bool IsAnimationLooping(AnimationData[] animations, AnimationData animation)
        {
            if (animation.secondary)
                return false;

            // Secondaries never count as looping. A primary loops when no primary leads from its
            // end pose to a different pose and no secondary in the array has a follower that
            // starts at that secondary's end pose, moves to another pose and does not end at the
            // secondary's start pose.
            return !animations.Any(data => (!data.secondary && data.startPose == animation.endPose && data.startPose != data.endPose) || (data.secondary && animations.Any(sData => sData.startPose == data.endPose && sData.startPose != sData.endPose && sData.endPose != data.startPose)));
        }

        public static bool IsAnimationConnectsToStartpose(AnimationData[] animations, AnimationData animation, int startpose)
        {
            if (animation.startPose == startpose)
                return true;

            // Besides a direct start, one secondary that runs from startpose to the animation's
            // start pose is enough; longer chains are not followed.
            return animations.Any(data => data.secondary && data.startPose == startpose && data.endPose == animation.startPose);
        }

        public static bool IsAnimationsConnected(AnimationData[] animations, AnimationData first, AnimationData second)
        {
            // Either second starts where first ends, or one secondary bridges the gap from first's
            // end pose to second's start pose.
            return second.startPose == first.endPose || animations.Any(data => data.secondary && data.startPose == first.endPose && data.endPose == second.startPose);
        }

        public static bool IsQueueConnected(AnimationData[] animations, AnimationData[] queue)
        {
            // Empty and one-entry queues count as connected without a catalogue check.
            if (queue.Length < 2) return true;

            // Every entry must be in the catalogue; the last one is checked after the loop.
            for (int i = 0; i < queue.Length - 1; i++)
            {
                if (!animations.Contains(queue[i]))
                    return false;

                if (!IsAnimationsConnected(animations, queue[i], queue[i + 1]))
                    return false;
            }

            return animations.Contains(queue[queue.Length - 1]);
        }
        internal List<AnimationData> GetSecondaryAnimations(int startPose)
        {
            // A pose nothing starts from has no secondaries.
            List<AnimationData> fromPose;
            // Each call returns a new list, so callers may modify it.
            return startPoseCatalogue.TryGetValue(startPose, out fromPose) ? fromPose.Where(animationData => animationData.secondary).ToList() : new List<AnimationData>();
        }

        internal List<AnimationPack> GetAnimationPacks(bool endsWithSecondary)
        {
            return MakePacks(null, endsWithSecondary);
        }

        internal List<AnimationPack> GetAnimationPacks()
        {
            return GetAnimationPacks(false);
        }

        internal List<AnimationPack> GetAnimationPacks(int startPose, bool endsWithSecondary)
        {
            // An unknown pose gives null rather than an empty list, so callers must check for
            // null.
            return startPoseCatalogue.ContainsKey(startPose) ? MakePacks(startPose, endsWithSecondary) : null;
        }

        internal List<AnimationPack> GetAnimationPacks(int startPose)
        {
            return GetAnimationPacks(startPose, false);
        }

        internal List<AnimationPack> GetAnimationPacks(string animationID, bool endsWithSecondary)
        {
            // Uses the start pose of the record with this ID, so packs start from where that
            // animation starts, not from the animation itself; an unknown ID gives null.
            return animationIDCatalogue.ContainsKey(animationID) ? MakePacks(animationIDCatalogue[animationID].startPose, endsWithSecondary) : null;
        }

        internal List<AnimationPack> GetAnimationPacks(string animationID)
        {
            return GetAnimationPacks(animationID, false);
        }
    }
}
