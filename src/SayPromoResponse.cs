/*
 * Serializable wrapper whose only content is an array of SayPromoResponseLine entries.
 */
using System;

[Serializable]
class SayPromoResponse
{
    public SayPromoResponseLine[] lines;
}
