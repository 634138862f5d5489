/*
 * Provides static helpers for lists and arrays, Bezier sampling and length estimation, and integer
 * random picks that skip one value. The array helpers do not change their input: they allocate a
 * new array and copy the elements across. BezireLength samples the matching BezirePoint overload
 * at evenly spaced parameters and adds up the straight distances between consecutive samples.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Incoming.Tools
{
    public static class Math
    {
        /// <summary>
        /// Don't Use if the order of list items matters.
        /// </summary>
        public static void FastRemoveFormList<T>(int _index, List<T> _list)
        {
            // The last element is moved into the removed slot and the tail is dropped, which costs
            // O(1) but changes the order; for example, [a,b,c,d] with index 1 becomes [a,d,c]. An
            // empty list gives lastIndex -1 and throws.
            int lastIndex = _list.Count - 1;

            _list[_index] = _list[lastIndex];
            _list.RemoveAt(lastIndex);
        }

        /// <summary>
        /// 数组扩容,增加1个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="_toAdd"></param>
        /// <returns></returns>
        public static T[] ExpandList<T>(T[] _list, T _toAdd)
        {
            // Copies into an array one element longer and puts _toAdd last; because each call
            // allocates, adding n items one at a time copies O(n²) elements.
            T[] temp = new T[_list.Length + 1];

            for (int i = 0; i < _list.Length; i++)
            {
                temp[i] = _list[i];
            }
            temp[_list.Length] = _toAdd;

            return temp;
        }

        /// <summary>
        /// 数组扩容,增加N个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="_toAdd"></param>
        /// <returns></returns>
        public static T[] ExpandList<T>(T[] _list, T[] _toAdd)
        {
            // The result is _list followed by _toAdd; for example, [1,2] and [3] give [1,2,3].
            T[] temp = new T[_list.Length + _toAdd.Length];

            // fill _list
            for (int i = 0; i < _list.Length; i++)
            {
                temp[i] = _list[i];
            }

            // fill _toAdd
            for (int i = _list.Length; i < temp.Length; i++)
            {
                // Subtracting _list.Length maps each result position back to an index from 0 in
                // _toAdd.
                temp[i] = _toAdd[i - _list.Length];
            }

            return temp;
        }

        /// <summary>
        /// 数组缩容
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="_toRemove"></param>
        /// <returns></returns>
        public static T[] ShrankList<T>(T[] _list, int _toRemove)
        {
            // Removes the single element at index _toRemove.
            return ShrankList(_list, _toRemove, 1);
        }

        /// <summary>
        /// 数组缩容,一次带走N个
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="_toRemove"></param>
        /// <returns></returns>
        public static T[] ShrankList<T>(T[] _list, int _toRemove, int _count)
        {
            // _toRemove is the start index and _count the number of elements removed, and the
            // range must lie inside the array or an index throws; for example, [a,b,c,d,e] with
            // start 1 and count 2 gives [a,d,e].
            T[] temp = new T[_list.Length - _count];

            for (int i = 0; i < _toRemove; i++)
            {
                temp[i] = _list[i];
            }

            for (int i = _toRemove; i < temp.Length; i++)
            {
                // Elements after the removed range move left by _count.
                temp[i] = _list[i + _count];
            }

            return temp;
        }

        //------ Bezire ------//

        /// <summary>
        /// 贝塞尔曲线采点,三阶
        /// </summary>
        /// <param name="_startPoint"></param>
        /// <param name="_startControll"></param>
        /// <param name="_endControll"></param>
        /// <param name="_endPoint"></param>
        /// <param name="_progress"></param>
        /// <returns></returns>
        public static Vector3 BezirePoint(ref Vector3 _startPoint, ref Vector3 _startControll, ref Vector3 _endControll, ref Vector3 _endPoint, float _progress)
        {
            // Computes u³·P0 + 3t·u²·P1 + 3t²·u·P2 + t³·P3, so t = 0 returns the start point and t
            // = 1 the end point. The ref points are only read, not changed.
            float t = _progress;
            float u = 1f - _progress;
            float tt = t * t;
            float uu = u * u;
            float ttt = tt * t;
            float uuu = uu * u;
            return _startPoint * uuu + 3f * (_startControll * t * uu + _endControll * tt * u) + _endPoint * ttt;
        }

        /// <summary>
        /// 贝塞尔曲线采点,二阶
        /// </summary>
        /// <param name="_startPoint"></param>
        /// <param name="_controll"></param>
        /// <param name="_endPoint"></param>
        /// <param name="_progress"></param>
        /// <returns></returns>
        public static Vector3 BezirePoint(ref Vector3 _startPoint, ref Vector3 _controll, ref Vector3 _endPoint, float _progress)
        {
            // Computes u²·P0 + 2t·u·P1 + t²·P2, the same formula as BezireCurve3.GetPoint; for
            // example, t = 0.5 weights the points 0.25, 0.5 and 0.25.
            float t = _progress;
            float u = 1f - _progress;
            float tt = t * t;
            float uu = u * u;
            return _startPoint * uu + 2f * t * u * _controll + tt * _endPoint;
        }

        /// <summary>
        /// 贝塞尔曲线计算长度，三阶
        /// </summary>
        /// <param name="_startPoint"></param>
        /// <param name="_startControll"></param>
        /// <param name="_endControll"></param>
        /// <param name="_endPoint"></param>
        /// <param name="steps"></param>
        /// <returns></returns>
        public static float BezireLength(Vector3 _startPoint, Vector3 _startControll, Vector3 _endControll, Vector3 _endPoint, int steps = 500)
        {
            // The sum is kept in double to limit rounding when many short segments are added. The
            // parameters are value copies, so passing them by ref cannot change the caller's
            // points.
            double accumulatedLength = 0.0;
            Vector3 curvePoint = Vector3.zero;
            Vector3 prePoint = Vector3.zero;
            double t;

            // A steps value of 0 or 1 produces no segment and returns 0.
            for (int i = 0; i < steps; i++)
            {
                // t runs from 0 to (steps-1)/steps, so the sum covers the curve only up to that
                // parameter; for example, steps = 4 samples 0, 0.25, 0.5 and 0.75.
                t = ((double)i) / ((double)steps);
                curvePoint = BezirePoint(ref _startPoint, ref _startControll, ref _endControll, ref _endPoint, (float)t);

                // The first sample has no earlier point, so it only sets prePoint.
                if (i > 0)
                    accumulatedLength += (curvePoint - prePoint).magnitude;

                prePoint = curvePoint;
            }

            return (float)accumulatedLength;
        }

        /// <summary>
        /// 贝塞尔曲线计算长度,二阶
        /// </summary>
        /// <param name="_startPoint"></param>
        /// <param name="_controll"></param>
        /// <param name="_endPoint"></param>
        /// <param name="steps"></param>
        /// <returns></returns>
        public static float BezireLength(Vector3 _startPoint, Vector3 _controll, Vector3 _endPoint, int steps = 500)
        {
            double accumulatedLength = 0.0;
            Vector3 curvePoint = Vector3.zero;
            Vector3 prePoint = Vector3.zero;
            double t;

            // Samples the same way as the cubic overload, using the quadratic BezirePoint.
            for (int i = 0; i < steps; i++)
            {
                t = ((double)i) / ((double)steps);
                curvePoint = BezirePoint(ref _startPoint, ref _controll, ref _endPoint, (float)t);

                if (i > 0)
                    accumulatedLength += (curvePoint - prePoint).magnitude;

                prePoint = curvePoint;
            }

            return (float)accumulatedLength;
        }

        /// <summary>
        /// 获取随机数,排除不想要的那一个值
        /// </summary>
        /// <param name="_min"></param>
        /// <param name="_max"></param>
        /// <param name="_execpt"></param>
        /// <returns></returns>
        public static int GetRandomValue(int _min, int _max, int _execpt)
        {   
            // Equal bounds return _min, even when it equals _execpt.
            if(_min==_max)
                return _min;

            // Counts the allowed values below and above _execpt, each clamped at zero; for
            // example, _min 1, _max 5 and _execpt 3 give 2 below and 2 above.
            int tempMinRange = Mathf.Max(0,_execpt-_min);
            int tempMaxRange = Mathf.Max(0,_max - _execpt);
            int tempValueRange = tempMaxRange + tempMinRange;
            // Random.Range with int arguments excludes its upper bound, so this draws from 1 to
            // the total and picks a side in proportion to its count. With _execpt inside [_min,
            // _max], every other value in that range is equally likely; in the example above, each
            // of 1, 2, 4 and 5 has a chance of 1/4.
            int targetRandomRange = Random.Range(1,tempValueRange+1);

            // use mini
            if (targetRandomRange<=tempMinRange)
            {
                // Draws from _min up to _execpt - 1.
                return Random.Range(_min,_execpt);
            }

            // Draws from _execpt + 1 to _max; adding 1 to _max makes it inclusive.
            return Random.Range(_execpt+1,_max+1);
        }
    }
}
