// Controller of Game16C, 16 CARDS TIMER: the J, Q, K and A of each suit on a table of seats "00".."33"
// (rank, suit), with a group for each suit and each rank that puts a chip on each of its cards; one card
// is drawn each round. Its cards, groups and round are those of Jeeto Joker (GameJoker), whose members
// the game's scripts and UIManager reach under this type.
public class GameJoker16C : GameJoker
{
}
