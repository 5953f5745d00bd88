/*
 * Counts progress toward one level target, clamping the counted value at the goal but noting when
 * more hits arrive than the goal needs. ToString and leftValue report the remainder, finish tells
 * when the goal is met, and isFly turns true once AddValue has gone past the goal.
 */
namespace ClientCore {
    public class TargetNum {
        public int targetVal;
        public int curVal;
        public int index { get; set; }
        private int intVal;
        public TargetNum (int num) {
            targetVal = num;
        }
        public override string ToString () {
            return (targetVal - curVal).ToString ();
        }
        public void AddValue () {
            curVal++;
            // intVal keeps curVal + 1 from before the clamp, so it still grows after curVal is
            // capped.
            intVal = curVal;
            intVal++;
            if (curVal >= targetVal) {
                curVal = targetVal;
            }
        }
        public int leftValue {
            get { return targetVal - curVal; }
        }
        public bool finish {
            get { return curVal >= targetVal; }
        }
        /// <summary>
        /// True once AddValue is called more times than targetVal. With targetVal 3, the fourth
        /// call gives curVal 4, then intVal 5 ≥ 5, while curVal is clamped back to 3.
        /// </summary>
        public bool isFly {
            get { return intVal >= targetVal + 2; }
        }
       
    }
}
