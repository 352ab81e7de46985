/*
 * RequestReview has an empty body, so calling it has no effect.
 */
using UnityEngine;

public class NativeReviewRequest 
{
	public static void RequestReview()
	{
	}
}
