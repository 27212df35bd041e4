/*
 * Holds an X, Y, Z triple with a description, a Transition value that defaults to -1 and an Is2D
 * flag, and converts to and from PointF and a space-separated text form.
 */
using System;
using System.Drawing;

namespace CampaignGenerator
{
    //temporary holder of 3 vector values.
    public class Point3D
    {
        public float X, Y, Z;
        public String Description;
        public bool Is2D;

        public int Transition = -1;

        public Point3D()
        {
            Is2D = true;
        }

        public Point3D( PointF pointF )
        {
            Is2D = true;
            X = pointF.X;
            Y = pointF.Y;
        }

        public Point3D( float x, float y )
        {
            Is2D = true;
            X = x;
            Y = y;
        }

        public Point3D( float x, float y, float z )
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Expects at least three numbers separated by single spaces, e.g. "10 20 5"; fewer throws
        /// IndexOutOfRangeException. Is2D stays false here.
        /// </summary>
        public Point3D( string coordinates )
        {
            string[] split = coordinates.Split( ' ' );
            X = Convert.ToSingle( split[0] );
            Y = Convert.ToSingle( split[1] );
            Z = Convert.ToSingle( split[2] );
        }

        public PointF ConvertToPointF()
        {
            return new PointF( X, Y );
        }

        public override string ToString()
        {
            // F0 rounds to whole numbers (12.6 prints as 13), and Z is written even for 2D points.
            return X.ToString( "F0" ) + " " + Y.ToString( "F0" ) + " " + Z.ToString( "F0" );
        }
    }
}
