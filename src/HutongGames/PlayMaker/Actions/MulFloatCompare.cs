/*
 * PlayMaker action that writes the smallest or largest value of FloatArray into storeResult. It
 * runs once on entering the state, or on every frame while everyFrame is set.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    [Tooltip("多个Float型比较")]
    public class MulFloatCompare : FsmStateAction
    {
        public bool everyFrame;

        public Operation operation;
        public FsmFloat[] FloatArray;

        [Tooltip("Store the result of the operation in a float variable.")]
        public FsmFloat storeResult;

        public enum Operation
        {
            MulMin,
            MulMax
        }

        public override void OnEnter()
        {
            DoFloatOperator();

            // Without everyFrame the state finishes right after one evaluation, so OnUpdate never
            // recomputes the result.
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
                   storeResult.Value = MulTiCompareMin(FloatArray);
                    break;

                case Operation.MulMax:                  
                    storeResult.Value =  MulTiCompareMax(FloatArray);
                    break;
            }
        }


        public float MulTiCompareMax(FsmFloat[] array)
        {
            // Seeds the search with element 0, so an empty array throws here. Starting the loop at
            // 0 only compares that element with itself. The strict > keeps the first of equal
            // maxima, so {2, 5, 5, 1} yields 5.
            var small = array[0].Value;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Value.CompareTo(small) > 0)
                {
                    small = array[i].Value;
                }
            }
            return small;
        }

        public float MulTiCompareMin(FsmFloat[] array)
        {
            // Same scan as the max search, but with < instead of >. For {2, 5, 5, 1} it yields 1.
            // An empty array also throws here.
            var small = array[0].Value;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Value.CompareTo(small) < 0)
                {
                    small = array[i].Value;
                }
            }
            return small;
        }
    }
}
