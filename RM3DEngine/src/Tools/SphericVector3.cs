/*
 * Holds spherical coordinates (radius R, angles Phy and Theta) and converts them to a DirectX
 * Vector3, either explicitly or by implicit conversion. Arithmetic works on the raw components.
 */
using System;
using Microsoft.DirectX;

namespace RM3DEngine.Tools
{
	public class SphericVector3
	{
		private float fR;
		private float fPhy;
		private float fTheta;

		public float R
		{
			get	{	return fR;}
			set	{	fR= value;}
		}

		public float Phy
		{
			get	{	return fPhy;}
			set	{	fPhy= value;}
		}

		public float Theta
		{
			get	{	return fTheta;}
			set	{	fTheta= value;}
		}

		public SphericVector3(float _fR, float _fPhy, float _fTheta)
		{
			fR= _fR;
			fPhy= _fPhy;
			fTheta= _fTheta;
		}
		public SphericVector3()
		{
			fR=0;
			fPhy=0;
			fTheta=0;
		}
		/// <summary>
		/// Give the Cartesian position of these spherical coordinates
		/// </summary>
		public Microsoft.DirectX.Vector3 ToVector3()
		{
			Microsoft.DirectX.Vector3 v3Pos=new Microsoft.DirectX.Vector3();
			// Theta is elevation from the XZ plane and Phy turns from +X toward -Z. Example: R=1,
			// Phy=π/2, Theta=0 gives about (0,0,-1).
			v3Pos.Z =-fR * (float)System.Math.Sin(fPhy) * (float)System.Math.Cos(fTheta);
			v3Pos.X = fR * (float)System.Math.Cos(fPhy) * (float)System.Math.Cos(fTheta);
			v3Pos.Y = fR * (float)System.Math.Sin(fTheta);

			return v3Pos;
		}
		public static implicit operator Microsoft.DirectX.Vector3(SphericVector3 operand)
		{
			return operand.ToVector3();
		}
		/// <summary>
		/// Adds radius and angles one by one; this is not the sum of the Cartesian positions.
		/// </summary>
		public SphericVector3 AddAll(SphericVector3 _pv)
		{
			return new SphericVector3(fR+_pv.fR,fPhy+_pv.fPhy,fTheta+_pv.fTheta);
		}

		/// <summary>
		/// Scales only the angles and keeps R unchanged.
		/// </summary>
		public SphericVector3 MultiplicationAngle(float _fFacteur)
		{
			return new SphericVector3(fR,fPhy*_fFacteur,fTheta*_fFacteur);
		}
		public override string ToString()
		{
			return "{R="+fR+",Phy="+fPhy+",Theta="+fTheta+"}";
		}
	}
}
