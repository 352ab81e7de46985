/*
 * Mutable 2D point with float coordinates. Arithmetic methods and the operators that wrap them
 * always return a new Point; only invert changes the point in place. The length property is left
 * out of JSON serialization, so serialized points carry only x and y.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Math3Bridge.Utilities {
    public class Point {
        public float x;
        public float y;

        public Point(float x = 0, float y = 0) {
            this.x = x;
            this.y = y;
        }

        public override string ToString() {
            return "(" + x + " : " + y + ")";
        }

        public static Point operator +(Point point1, Point point2) {
            return point1.add(point2);
        }

        public static Point operator -(Point point1, Point point2) {
            return point1.substract(point2);
        }

        public static Point operator *(Point point1, double multiplier) {
            return point1.multiply(multiplier);
        }

        public static Point operator /(Point point1, double divisor) {
            return point1.divide(divisor);
        }

        [JsonIgnore]
        public float length {
            get {
                // Euclidean length, computed in double and narrowed to float; for example, (3, 4)
                // gives 5.
                return (float) Math.Sqrt(x * x + y * y);
            }
        }

        /// <summary>
        /// Math.Round with a precision uses round-half-to-even by default, so 2.5 becomes 2 and 3.5
        /// becomes 4.
        /// </summary>
        public Point round(int precision = 0) {
            return new Point((float) Math.Round(x, precision), (float) Math.Round(y, precision));
        }

        public static Point vectorToPoint(Vector3 vector) {
            return new Point(vector.x, vector.y);
        }

        public static Point vectorToPoint(Vector2 vector) {
            return new Point(vector.x, vector.y);
        }

        /// <summary>
        /// Builds the vector from this point to (x, y) and returns its length, so the result is the
        /// same in either direction.
        /// </summary>
        public float distance(float x, float y) {
            var newPoint = new Point(x, y);
            newPoint.x -= this.x;
            newPoint.y -= this.y;

            return newPoint.length;
        }

        public float distance(Point point) {
            return distance(point.x, point.y);
        }

        public float distance(Vector2 point) {
            return distance(point.x, point.y);
        }

        public void invert() {
            x = -x;
            y = -y;
        }

        public bool equals(Point point) {
            return equals(point.x, point.y);
        }

        /// <summary>
        /// Exact float comparison with no tolerance, so values that differ only by rounding error
        /// are not equal.
        /// </summary>
        public bool equals(float x, float y) {
            return this.x == x && this.y == y;
        }

        public Point average(Point point) {
            return new Point((x + point.x) / 2, (y + point.y) / 2);
        }

        public Point clone() {
            return new Point(x, y);
        }

        public Point substract(Point point) {
            return new Point(x - point.x, y - point.y);
        }

        public Point substract(Vector2 point) {
            return new Point(x - point.x, y - point.y);
        }

        public Point substract(Vector3 point) {
            return new Point(x - point.x, y - point.y);
        }

        public Point add(Point point) {
            return new Point(x + point.x, y + point.y);
        }

        /// <summary>
        /// Float division does not throw, so a divisor of 0 gives infinities, or NaN for a zero
        /// coordinate.
        /// </summary>
        public Point divide(double divisor) {
            return new Point(x / (float) divisor, y / (float) divisor);
        }

        public Point multiply(double multiplier) {
            return new Point(x * (float) multiplier, y * (float) multiplier);
        }

        /// <summary>
        /// Returns the angle in radians, in the range 0 to 2π, of the vector from this point to
        /// point, measured from the positive x axis. Acos alone gives only 0 to π, so a negative y
        /// is reflected: for (0, 0) to (0, -1), acos(0) is π/2, which becomes 3π/2. For two equal
        /// points the length is 0, and the result is NaN.
        /// </summary>
        public float getAngle(Point point) {
            var dist = point.substract(this);
            double angle;
            var lenght = dist.length;

            angle = Math.Acos(dist.x / lenght);

            if (dist.y < 0) {
                angle = 2 * Math.PI - angle;
            }

            return (float) angle;
        }
    }
}
