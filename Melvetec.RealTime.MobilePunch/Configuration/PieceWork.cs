/*
 * Piece-work options: none, whole amounts or fractional amounts.
 */
namespace Melvetec.RealTime.MobilePunch.Configuration;

public enum PieceWork
{
    None,
    WholeAmount,
    FractionalAmount
}
