/*
 * Contract for reading all card types; SqliteCardTypeDao fills it from the card_types table.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    public interface ICardTypeDao
    {
        List<CardType> GetAllCardType();
    }
}
