/*
 * Like MulFloatCompare, but also stores the index of the extreme value in ordinalValue. Because
 * the comparisons use >= and <=, ties resolve to the last matching index.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class MulFloatCompareExample : FsmStateAction
    {
        public bool everyFrame;

        public Operation operation;
        public FsmFloat[] FloatArray;

        [Tooltip("Float类型，储存极值的大小")]
        [UIHint(UIHint.Variable)]
        public FsmFloat storeResult;

        [Tooltip("Int类型，储存极值的序号")]
        [UIHint(UIHint.Variable)]
        public FsmInt ordinalValue;


        /// <summary>
        /// Scratch values that hold the out results between DoFloatOperator and the search methods.
        /// They persist on the action between calls.
        /// </summary>
        float maxV;
        int numberV;
        float minV;
        private float max;
        private int ordinal;
        private float min;

        public enum Operation
        {
            MulMin,
            MulMax
        }

        public override void OnEnter()
        {
            DoFloatOperator();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoFloatOperator();
        }

        private void DoFloatOperator()
        {
            switch (operation)
            {
                case Operation.MulMin:

                    MulTiCompareMin(FloatArray, out numberV, out minV);
                    storeResult.Value = minV;
                    ordinalValue.Value = numberV;
                    break;

                case Operation.MulMax:

                    MulTiCompareMax(FloatArray, out numberV, out maxV);
                    storeResult.Value = maxV;
                    ordinalValue.Value = numberV;
                    break;
            }
        }


        public void MulTiCompareMax(FsmFloat[] array, out int ordinalValue, out float maxValue)
        {
            // ordinal is never cleared, but element 0 always matches itself under >=, so each call
            // sets it at i = 0 before later elements can replace it. For {3, 7, 7, 2} the loop
            // ends with max 7 and ordinal 2.
            max = array[0].Value;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Value.CompareTo(max) >= 0)
                {
                    max = array[i].Value;
                    maxValue = max;
                    ordinal = i;
                }
            }
            // These assignments give both out parameters a value on every path, whatever the loop
            // did.
            maxValue = max;
            ordinalValue = ordinal;
        }

        public void MulTiCompareMin(FsmFloat[] array, out int ordinalValue, out float minValue)
        {
            min = array[0].Value;
            for (int i = 0; i < array.Length; i++)
            {
                // With <=, {4, 4} reports index 1. For {3, 7, 7, 2} it reports value 2 at index 3.
                // An empty array throws on the seed line above.
                if (array[i].Value.CompareTo(min) <= 0)
                {
                    min = array[i].Value;
                    minValue = min;
                    ordinal = i;
                }
            }
            minValue = min;
            ordinalValue = ordinal;
        }
    }
}
