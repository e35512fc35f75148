/*
 * Holds a serializable ordered list of AnimationData plus a flag and a group name, and can be
 * iterated directly over its list.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltabex.Keepers;

namespace Zaltabex.Nodes
{
    [System.Serializable]
    public class AnimationPack : IEnumerable
    {
        public bool endsWithSecondary;
        public List<AnimationData> animations = new List<AnimationData>();
        public string group;

        public AnimationPack() { }

        /// <summary>
        /// Stores the given list by reference, so later changes to it show through this pack; the
        /// IEnumerable overloads build a new list instead.
        /// </summary>
        public AnimationPack(List<AnimationData> animations)
        {
            this.animations = animations;
        }

        public AnimationPack(IEnumerable<AnimationData> animations)
        {
            this.animations = new List<AnimationData>(animations);
        }
        
        public AnimationPack(List<AnimationData> animations, bool endsWithSecondary)
        {
            this.animations = animations;
            this.endsWithSecondary = endsWithSecondary;
        }
        
        public AnimationPack(IEnumerable<AnimationData> animations, bool endsWithSecondary)
        {
            this.animations = new List<AnimationData>(animations);
            this.endsWithSecondary = endsWithSecondary;
        }
        
        /// <summary>
        /// Unlike the other List overloads, this one copies the list.
        /// </summary>
        public AnimationPack(List<AnimationData> animations, bool endsWithSecondary, string group)
        {
            this.animations = new List<AnimationData>(animations);
            this.endsWithSecondary = endsWithSecondary;
            this.group = group;
        }
        
        public AnimationPack(IEnumerable<AnimationData> animations, bool endsWithSecondary, string group)
        {
            this.animations = new List<AnimationData>(animations);
            this.endsWithSecondary = endsWithSecondary;
            this.group = group;
        }

        /// <summary>
        /// Non-generic, so each item comes out as object and must be cast to AnimationData.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.animations.GetEnumerator();
        }
    }
}
