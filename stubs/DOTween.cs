// Stand-in for DOTween (DG.Tweening): the DO… shortcuts that the game's scripts call. A zero
// duration applies the end value at once; otherwise the value moves evenly to its end over the
// duration in game time, so a pause freezes it. A later tween on the same value wins. Not DOTween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        class Tween {
            internal float duration, elapsed;
            internal Action<float> apply;
        }

        static List<Tween> tweens = new List<Tween>();

        internal static void Step() {
            foreach (Tween tween in tweens.ToArray()) {
                tween.elapsed += Time.deltaTime;
                tween.apply(Math.Min(tween.elapsed / tween.duration, 1));
                if (tween.elapsed >= tween.duration)
                    tweens.Remove(tween);
            }
        }

        /// <summary>apply takes the share of the duration that has passed, 0 to 1.</summary>
        static void Run(float duration, Action<float> apply) {
            if (duration <= 0)
                apply(1);
            else
                tweens.Add(new Tween { duration = duration, apply = apply });
        }

        static void Fade(Func<Color> get, Action<Color> set, float end, float duration) {
            float start = get().a;
            Run(duration, t => {
                Color color = get();
                color.a = start + (end - start) * t;
                set(color);
            });
        }

        static void Move(Transform target, Vector3 end, float duration) {
            Vector3 start = target.localPosition;
            Run(duration, t => target.localPosition = start + (end - start) * t);
        }

        public static void DOFade(this Graphic target, float end, float duration) {
            Fade(() => target.color, c => target.color = c, end, duration);
        }

        public static void DOFade(this SpriteRenderer target, float end, float duration) {
            Fade(() => target.color, c => target.color = c, end, duration);
        }

        public static void DOLocalMove(this Transform target, Vector3 end, float duration) { Move(target, end, duration); }

        public static void DOLocalMoveX(this Transform target, float end, float duration) {
            Move(target, new Vector3(end, target.localPosition.y, target.localPosition.z), duration);
        }

        public static void DOLocalMoveY(this Transform target, float end, float duration) {
            Move(target, new Vector3(target.localPosition.x, end, target.localPosition.z), duration);
        }

        public static void DOScale(this Transform target, float end, float duration) {
            target.DOScale(new Vector3(end, end, end), duration);
        }

        public static void DOScale(this Transform target, Vector3 end, float duration) {
            Vector3 start = target.localScale;
            Run(duration, t => target.localScale = start + (end - start) * t);
        }

        public static void DOLocalRotate(this Transform target, Vector3 end, float duration) {
            Vector3 start = target.localEulerAngles;
            Run(duration, t => target.localEulerAngles = start + (end - start) * t);
        }

        /// <summary>Random offsets up to strength that die away; the camera ends where it started.</summary>
        public static void DOShakePosition(this Camera target, float duration, float strength, int vibrato) {
            Vector3 offset = Vector3.zero;
            Run(duration, t => {
                Vector3 next = t < 1 ? new Vector3(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength), 0) * (1 - t) : Vector3.zero;
                target.transform.localPosition = target.transform.localPosition + next - offset;
                offset = next;
            });
        }
    }
}
