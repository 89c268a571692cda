// Stand-in for the poker game's server (not available here): the WebSocket /api/v1/lobby/ws/{userId} that
// TexasPokerHttpController opens. Every frame is one binary protobuf SendMessage (the client's own message classes,
// linked into this project); ActionNum is the action as a decimal string. A plain dealer for one table: a player asks
// for the settings (120) and the room state (119), chooses a chair (98 -> 99), joins (100); the house player, seated at
// the table from the start, makes the second player, and a hand starts once two have joined: 102 deals the hole cards
// from a shuffled deck and posts the blinds, 122 names the player to act, 106 bets (fold, check, call, raise) come back
// to everyone with the totals and the next step, 108 deals the next public cards, 109 settles the hand (the best
// five-card hand of seven, or the last player who did not fold), 113 ends it and the next hand starts; 112 leaves the
// table. The house player checks or calls; a player who lets the turn time run out checks or folds. Every few seconds
// each link whose player's state (119) was answered gets the table's state (123), which a seated client answers with
// 114; 103, 107, 111 and 114 need no answer.
using System.Net.WebSockets;
using System.Threading.Channels;
using Google.Protobuf;
using TexasHoldemPoker;

namespace GameServer.Routes;

public static class Poker
{
    public static void Map(WebApplication app, Store store)
    {
        var table = new PokerTable(store);
        app.Map("/api/v1/lobby/ws/{userId}", async (HttpContext context, string userId) =>
        {
            if (!context.WebSockets.IsWebSocketRequest) return Results.BadRequest();
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            await table.Serve(userId, socket, context.RequestAborted);
            return Results.Empty;
        });
    }
}

// The table: its seats, the links of the players and the hand in play. Everything is changed under the table's lock.
sealed class PokerTable
{
    const int MinBlind = 10, BigBlind = 20, BuyIn = 2000, BotTime = 20, DisplayBoard = 3;
    const string House = "house";
    static readonly string[] Rounds = { "None", "PreFlop", "Flop", "Turn", "River" };
    static readonly string[] HandNames = { "High Card", "One Pair", "Two Pair", "Three of a Kind", "Straight", "Flush", "Full House", "Four of a Kind", "Straight Flush" };

    readonly Store store;
    readonly object gate = new();
    readonly Dictionary<string, Link> links = new();
    readonly Dictionary<string, PlayerInfo> seats = new();   // by user id: chair, stack (DragInChip), action (1 chosen, 2 joined)
    readonly List<string> handIds = new();
    readonly Random random = new();
    Hand hand;
    int button;

    sealed class Link
    {
        public WebSocket Socket;
        public string RoomId = "";
        public bool Ready;   // its 119 answered: the client holds its player (GameInfoConfig.PlayerInfo), which 123 reads
        public readonly Channel<byte[]> Out = Channel.CreateUnbounded<byte[]>();   // frames go out in the order they were made
    }

    sealed class Hand
    {
        public string Id;
        public List<string> Players;                      // in chair order
        public readonly Dictionary<string, List<Card>> Hole = new();
        public readonly List<Card> Board = new();
        public readonly Stack<Card> Deck = new();
        public readonly Dictionary<string, int> RoundBet = new(), TotalBet = new(), Times = new();
        public readonly HashSet<string> Folded = new(), AllIn = new(), Acted = new();
        public readonly Dictionary<string, List<BottomPourResp>> Bets = new();
        public int Round = 1, MaxBet, Dealer;
        public string Current = "";                       // the player to act, "" between rounds
        public bool Announced, RoundOver, Over, Settled;
        public long Turn;                                 // counts the turns, so that a stale timer does nothing
        public HaveShowdownResp Result;
    }

    public PokerTable(Store store)
    {
        this.store = store;
        seats[House] = new PlayerInfo
        {
            UserId = House, NikeName = "House", PlayerChair = 5, PlayerAction = 2, DragInChip = BuyIn,
            PlayerModel = "https://models.readyplayer.me/DefaultAvatar_Female.glb", PlayerAvatar = "https://models.readyplayer.me/DefaultAvatar_Female.jpg",
            IsBot = "no", IsSuzerain = "no", IsFold = "no", ManagedStatus = "no", WatchCardGame = "no",
        };
        _ = KeepAlive();
    }

    public async Task Serve(string userId, WebSocket socket, CancellationToken aborted)
    {
        var link = new Link { Socket = socket };
        lock (gate)
        {
            if (links.TryGetValue(userId, out var old)) _ = old.Socket.CloseOutputAsync(WebSocketCloseStatus.PolicyViolation, "replaced", CancellationToken.None);
            links[userId] = link;
        }
        var sending = Task.Run(async () =>
        {
            try { await foreach (var data in link.Out.Reader.ReadAllAsync()) await socket.SendAsync(data, WebSocketMessageType.Binary, true, CancellationToken.None); }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is OperationCanceledException) { }
        });
        var buffer = new byte[64 * 1024];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                using var message = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(buffer, aborted);
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    message.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Close) break;
                if (result.MessageType != WebSocketMessageType.Binary) continue;
                SendMessage request;
                try { request = SendMessage.Parser.ParseFrom(message.ToArray()); }
                catch (InvalidProtocolBufferException) { continue; }
                lock (gate)
                {
                    link.RoomId = request.RoomId;
                    Handle(userId, request);
                }
            }
        }
        catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
        lock (gate)
            if (links.TryGetValue(userId, out var current) && current == link)
            {
                links.Remove(userId);
                Leave(userId);
            }
        link.Out.Writer.TryComplete();
        await sending;
        try { if (socket.State == WebSocketState.CloseReceived) await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); }
        catch (WebSocketException) { }
    }

    void Handle(string userId, SendMessage request)
    {
        switch (request.ActionNum)
        {
            case "120":   // settings: sound, music and voice on, at half volume
                Reply(userId, request, m => m.SetResp = new SetResp { Backgroud = new Backgroud { Vibrate = "yes", ChipsAlwaysApera = "yes", Music = "yes", Sound = "yes", Voice = "yes", MusicNumber = 50, SoundNumber = 50, VoiceNumber = 50 } });
                break;
            case "119":   // the player's state: not seated, so the client opens the chair panel
                if (store.User(userId, request.SessionId) == null)
                    Reply(userId, request, m => m.ErrorResponse = new ErrorResponse { ErrorActionNum = "119", ErrorMessage = "sessionId IS error, user not login", ErrorLog = "user not login" }, "255");
                else
                {
                    Reply(userId, request, m => m.PlayerGameActionResp = new PlayerGameActionResp { UserId = userId });
                    links[userId].Ready = true;
                }
                break;
            case "98":    // a chair is chosen: the player holds it until joining or choosing another
                ChooseSeat(userId, request.ChooseSeatRep?.PlayerInfo);
                Broadcast(m => { m.RoomInfoResp = RoomInfo(); }, "99");
                break;
            case "100":
                Join(userId, request);
                break;
            case "122":   // the client's cards are shown: it asks who acts
                if (hand != null && hand.Id == request.HandId && hand.Current != "" && !hand.Announced) Announce();
                break;
            case "106":
                if (hand != null && hand.Id == request.HandId && hand.Current == userId && request.BottomPourReq != null)
                    Act(userId, request.BottomPourReq.SelectType, request.BottomPourReq.BottomPourNumber, request.BottomPourReq.HowManyTimesbottomPour);
                break;
            case "108":
                if (hand != null && hand.Id == request.HandId) PublicCards(userId, request);
                break;
            case "109":
                if (hand != null && hand.Id == request.HandId && hand.Over)
                {
                    Settle();
                    var result = hand.Result.Clone();   // only the cards shown at the showdown, and the player's own
                    foreach (var settled in result.UserSettlementResult.Where(u => u.UserId != userId && u.HighCardMap.Count == 0)) settled.PlayerCard = null;
                    Reply(userId, request, m => m.HaveShowdownResp = result);
                }
                break;
            case "113":
                Reply(userId, request, m => m.CurrentGameOverResp = new CurrentGameOverResp { UserId = userId, IfNextGame = "yes", IfSufficientChips = "yes", MatchOver = "no", HandIdList = { handIds } });
                if (hand != null && hand.Id == request.HandId && hand.Settled) { hand = null; Later(6000, StartHand); }
                break;
            case "112":   // the player leaves the table (folding a hand in play); everyone is told
                Broadcast(m => m.ExitUserResp = new ExitUserResp { UserId = userId, RoomId = request.RoomId, VoluntaryWithdrawal = "no", IsHaveShowdown = "no", IsRoundBettingOver = "no", IsExit = "yes", ExitCauseFailure = "User action is 1" }, "112");
                Leave(userId);
                break;
        }
    }

    // ---- seats ----

    void ChooseSeat(string userId, PlayerInfo wanted)
    {
        if (wanted == null || wanted.PlayerChair < 1 || wanted.PlayerChair > 9) return;
        if (seats.TryGetValue(userId, out var mine) && mine.PlayerAction == 2) return;
        if (seats.Values.Any(s => s.UserId != userId && s.PlayerChair == wanted.PlayerChair)) return;
        var seat = wanted.Clone();
        seat.UserId = userId;
        seat.PlayerAction = 1;
        seat.DragInChip = BuyIn;
        seats[userId] = seat;
    }

    void Join(string userId, SendMessage request)
    {
        if (!seats.TryGetValue(userId, out var seat))
        {
            var wanted = request.JoinGameReq?.PlayerInfo;
            if (wanted == null || seats.Values.Any(s => s.UserId != userId && s.PlayerChair == wanted.PlayerChair))
            {
                Reply(userId, request, m => m.EntryFailedResp = new EntryFailedResp { UserId = userId, SeatOccupied = "yes", HasAbandonedGameBeenCompletelyOver = "no" }, "101");
                return;
            }
            ChooseSeat(userId, wanted);
            seat = seats[userId];
        }
        var info = request.JoinGameReq?.PlayerInfo;
        if (info != null)
        {
            seat.NikeName = info.NikeName;
            seat.PlayerModel = info.PlayerModel;
            seat.PlayerAvatar = info.PlayerAvatar;
            seat.PlayerJson = info.PlayerJson;
        }
        seat.PlayerAction = 2;
        seat.IsBot = seat.IsSuzerain = seat.IsFold = seat.ManagedStatus = seat.WatchCardGame = "no";
        Reply(userId, request, m => m.JoinGameResp = JoinInfo(userId));
        Broadcast(m => { m.UserId = userId; m.JoinGameResp = JoinInfo(userId); }, "100", userId);
        if (hand == null) Later(3000, StartHand);
    }

    // The player's seat is free again; a hand in play goes on without them, and ends when no other player is left.
    void Leave(string userId)
    {
        if (userId == House || !seats.ContainsKey(userId)) return;
        if (hand != null && hand.Players.Contains(userId) && !hand.Over && !hand.Folded.Contains(userId))
        {
            if (hand.Current == userId) Act(userId, 1, 0, hand.Times[userId] + 1, userId);
            else hand.Folded.Add(userId);
        }
        seats.Remove(userId);
        if (hand != null && !hand.Players.Any(id => id != House && seats.ContainsKey(id)))
        {
            hand.Over = true;
            Settle();
            hand = null;
        }
        Broadcast(m => m.RoomInfoResp = RoomInfo(), "99", userId);
    }

    IEnumerable<PlayerInfo> Joined() => seats.Values.Where(s => s.PlayerAction == 2).OrderBy(s => s.PlayerChair);

    RoomInfoResp RoomInfo()
    {
        var room = new RoomInfoResp { MinBlind = MinBlind, BigBlind = BigBlind, IsJoinGame = "yes", MatchName = "Texas Hold'em", StartTime = "", OverTime = "" };
        foreach (var seat in seats.Values) room.PlayerInfo[seat.UserId] = seat.Clone();
        return room;
    }

    JoinGameResp JoinInfo(string userId)
    {
        var join = new JoinGameResp
        {
            IsStartGame = hand != null ? "yes" : "no", IsRoleAssignment = hand != null ? "yes" : "no", IsHaveShowdown = "no", IsCollectChips = "no",
            IsMatchSettlement = "no", HandId = hand?.Id ?? "0", AtPresentBotAction = Rounds[hand?.Round ?? 0], CurrentChipNumber = Pot(),
            MinBlind = MinBlind, BigBlind = BigBlind, WhetherShowCards = "no", HandIdList = { handIds },
        };
        if (hand != null) join.PublicCard.Add(hand.Board);
        foreach (var seat in Joined()) join.PlayerInfo[seat.UserId] = State(seat, userId);
        return join;
    }

    // A seat as one player sees it: only the own hole cards show their faces.
    PlayerInfo State(PlayerInfo seat, string viewer)
    {
        var info = seat.Clone();
        if (hand == null || !hand.Players.Contains(seat.UserId)) return info;
        string id = seat.UserId;
        info.IsBot = hand.Current == id && hand.Announced ? "yes" : "no";
        info.RestTime = info.IsBot == "yes" ? BotTime : 0;
        info.IsFold = hand.Folded.Contains(id) ? "yes" : "no";
        info.CumulativeBetAmount = hand.RoundBet[id];
        info.BettingRound = Rounds[hand.Round];
        info.BottomPourResp.Add(hand.Bets[id]);
        foreach (var card in hand.Hole[id])
            info.Card.Add(id == viewer ? card : new Card { CardIndex = card.CardIndex, DisplayCompleted = "yes" });
        if (id == viewer) info.HighCardMap[HandNames[Best(hand.Hole[id].Concat(hand.Board).ToList()) >> 20]] = new HighCardList();
        return info;
    }

    // ---- the hand ----

    void StartHand()
    {
        var players = Joined().Select(s => s.UserId).Where(id => id == House || links.ContainsKey(id)).ToList();
        if (hand != null || players.Count < 2) return;
        foreach (var seat in Joined().Where(s => s.DragInChip < BigBlind)) seat.DragInChip = BuyIn;   // a broke player buys in again
        hand = new Hand { Id = Guid.NewGuid().ToString("N")[..12], Players = players };
        handIds.Add(hand.Id);
        foreach (var card in Enumerable.Range(0, 52).OrderBy(_ => random.Next()))
            hand.Deck.Push(new Card { CardNumber = card % 13 + 1, Type = card / 13 + 1, DisplayCompleted = "no" });
        int n = players.Count;
        hand.Dealer = button++ % n;
        int small = n == 2 ? hand.Dealer : (hand.Dealer + 1) % n, big = (small + 1) % n;
        var start = new GamblingPartyIDResp { HandId = hand.Id };
        for (int i = 0; i < n; i++)
        {
            string id = players[i];
            hand.RoundBet[id] = hand.TotalBet[id] = hand.Times[id] = 0;
            hand.Bets[id] = new List<BottomPourResp>();
            hand.Hole[id] = new List<Card> { Deal(1), Deal(2) };
            var seat = seats[id];
            seat.IsSuzerain = i == hand.Dealer ? "yes" : "no";
            seat.RoleAssignment = i == small ? 2 : i == big ? 3 : i == hand.Dealer ? 1 : 0;
            seat.IsFold = "no";
            seat.BlindBottomPour = 0;
        }
        foreach (var (i, blind) in new[] { (small, MinBlind), (big, BigBlind) })
        {
            string id = players[i];
            int amount = Put(id, blind);
            seats[id].BlindBottomPour = amount;
            start.BlindBottomPour.Add(new BlindBottomPour
            {
                HandId = hand.Id, UserId = id, BottomPourNumber = amount, BlindType = i == small ? 1 : 2, ChipNumber = seats[id].DragInChip,
                CurrentMainChipNumber = Pot(), CumulativeBetAmount = hand.RoundBet[id],
            });
        }
        hand.MaxBet = BigBlind;
        foreach (var id in players)
        {
            start.RoleAssignmentPlayerInfo[id] = seats[id].Clone();
            start.PlayerCard.Add(new PlayerCard { UserId = id, Card = { hand.Hole[id] } });
        }
        hand.Current = players[(big + 1) % n];
        foreach (var id in players.Where(id => id != House))
            Send(id, new SendMessage { HandleNum = "1", ActionNum = "102", HandId = hand.Id, UserId = id, RoomId = Room(id), GamblingPartyIDResp = Hidden(start, id) });
    }

    // The start of the hand as one player sees it: the other players' cards keep their places but not their faces.
    static GamblingPartyIDResp Hidden(GamblingPartyIDResp start, string viewer)
    {
        var copy = start.Clone();
        foreach (var cards in copy.PlayerCard.Where(p => p.UserId != viewer))
            foreach (var card in cards.Card) { card.CardNumber = 0; card.Type = 0; }
        return copy;
    }

    Card Deal(int index) { var card = hand.Deck.Pop(); card.CardIndex = index; return card; }

    int Pot() => hand == null ? 0 : hand.TotalBet.Values.Sum();

    IEnumerable<string> Active() => hand.Players.Where(id => !hand.Folded.Contains(id));

    // Moves chips from the player's stack to the pot; returns what was put in (a short stack goes all in).
    int Put(string id, int amount)
    {
        var seat = seats[id];
        amount = Math.Min(amount, seat.DragInChip);
        seat.DragInChip -= amount;
        hand.RoundBet[id] += amount;
        hand.TotalBet[id] += amount;
        if (seat.DragInChip == 0) hand.AllIn.Add(id);
        return amount;
    }

    // Tells every player who acts and starts the turn's time.
    void Announce()
    {
        hand.Announced = true;
        long turn = ++hand.Turn;
        string id = hand.Current;
        Broadcast(m => { m.HandId = hand.Id; m.NextBotPlayerResp = new NextBotPlayerResp { CurrentPlayer = id, BotTime = BotTime }; }, "122");
        if (id == House)
            Later(1000, () => { if (hand != null && hand.Turn == turn && !hand.Over) Act(House, hand.MaxBet > hand.RoundBet[House] ? 2 : 4, 0, hand.Times[House] + 1); });
        else
            Later(BotTime * 1000, () => { if (hand != null && hand.Turn == turn && hand.Current == id && !hand.Over) Act(id, hand.MaxBet > hand.RoundBet[id] ? 1 : 4, 0, hand.Times[id] + 1); });
    }

    // A bet (1 fold, 2 call, 3 raise, 4 check; call and check carry 0, a raise the chips it puts in).
    void Act(string id, int type, int amount, int times, string except = null)
    {
        int toCall = hand.MaxBet - hand.RoundBet[id];
        int put = 0;
        switch (type)
        {
            case 1: hand.Folded.Add(id); break;
            case 3 when amount > toCall: put = Put(id, amount); break;
            default:
                type = toCall > 0 ? 2 : 4;
                put = Put(id, toCall);
                break;
        }
        if (hand.RoundBet[id] > hand.MaxBet)
        {
            hand.MaxBet = hand.RoundBet[id];
            hand.Acted.Clear();
        }
        hand.Acted.Add(id);
        hand.Times[id] = times;
        hand.Turn++;
        string next = NextPlayer(id);
        int step;
        if (Active().Count() <= 1) { step = 3; hand.Over = true; }
        else if (next == null) { step = hand.Round == 4 ? 3 : 2; hand.RoundOver = true; hand.Over = hand.Round == 4; }
        else step = 1;
        var bet = new BottomPourResp
        {
            UserId = id, SelectType = type, BottomPourNumber = put, BottomPourStage = hand.Round, ChipNumber = seats[id].DragInChip, CurrentMainChipNumber = Pot(),
            NextStep = step, IsPlayerOperation = "yes", AtPresentBotAction = Rounds[hand.Round], HowManyTimesbottomPour = times,
            IsAllIn = hand.AllIn.Contains(id) && put > 0 ? "yes" : "no", CumulativeBetAmount = hand.RoundBet[id],
        };
        hand.Bets[id].Add(bet);
        Broadcast(m => { m.HandId = hand.Id; m.BottomPourResp = bet; }, "106", except);
        hand.Current = step == 1 ? next : "";
        hand.Announced = false;
        if (step == 1) Announce();
    }

    // The next player after id who still bets this round, or null when the round is over.
    string NextPlayer(string id)
    {
        int at = hand.Players.IndexOf(id);
        for (int k = 1; k <= hand.Players.Count; k++)
        {
            string other = hand.Players[(at + k) % hand.Players.Count];
            if (hand.Folded.Contains(other) || hand.AllIn.Contains(other)) continue;
            if (!hand.Acted.Contains(other) || hand.RoundBet[other] < hand.MaxBet) return other;
        }
        return null;
    }

    // The public cards of the round asked for (dealt on the first request, the same for the later ones).
    void PublicCards(string userId, SendMessage request)
    {
        int round = Array.IndexOf(Rounds, request.PublicCardReq?.AtPresentBotAction);
        if (round == hand.Round + 1 && hand.RoundOver && !hand.Over)
        {
            hand.Round = round;
            hand.RoundOver = false;
            hand.MaxBet = 0;
            hand.Acted.Clear();
            foreach (var id in hand.Players) { hand.RoundBet[id] = 0; hand.Bets[id].Clear(); }
            int from = hand.Board.Count + 1, count = round == 2 ? 3 : 1;
            for (int i = 0; i < count; i++) hand.Board.Add(Deal(from + i));
            int dealer = hand.Dealer;
            hand.Current = "";
            for (int k = 1; k <= hand.Players.Count && hand.Current == ""; k++)
            {
                string id = hand.Players[(dealer + k) % hand.Players.Count];
                if (!hand.Folded.Contains(id) && !hand.AllIn.Contains(id)) hand.Current = id;
            }
            // With one player or none able to bet, the cards run out to the showdown.
            if (Active().Count(id => !hand.AllIn.Contains(id)) < 2)
            {
                hand.Current = "";
                hand.RoundOver = true;
                hand.Over = round == 4;
            }
        }
        if (round != hand.Round) return;
        int step = hand.Current != "" ? 1 : hand.Round == 4 ? 3 : 2;
        var cards = new PublicCardResp { HandId = hand.Id, AtPresentBotAction = Rounds[hand.Round], NextStep = step, Card = { hand.Board.Skip(hand.Round == 2 ? 0 : hand.Board.Count - 1) } };
        if (hand.Hole.TryGetValue(userId, out var hole))
            cards.HighCardMap[HandNames[Best(hole.Concat(hand.Board).ToList()) >> 20]] = new HighCardList();
        Reply(userId, request, m => m.PublicCardResp = cards);
    }

    // Pays the pot once: to the best hand among those who did not fold (split on a tie), or to the last one left.
    void Settle()
    {
        if (hand.Settled) return;
        hand.Settled = true;
        var active = Active().ToList();
        bool shown = active.Count > 1;
        var scores = active.ToDictionary(id => id, id => shown ? Best(hand.Hole[id].Concat(hand.Board).ToList()) : 0);
        var winners = active.Where(id => scores[id] == scores.Values.Max()).ToList();
        int pot = Pot(), share = pot / winners.Count;
        var result = new HaveShowdownResp { HandId = hand.Id, RemainingTimeOnDisplayBoard = DisplayBoard, WhetherShowCards = shown ? "yes" : "no", PublicCard = { hand.Board } };
        foreach (var id in hand.Players)
        {
            int won = winners.Contains(id) ? share + (id == winners[0] ? pot - share * winners.Count : 0) : 0;
            if (seats.TryGetValue(id, out var seat)) seat.DragInChip += won;
            var settled = new SettleUesr { UserId = id, PlayerName = seat?.NikeName ?? id, UpdateChip = won, ShipNumbere = seat?.DragInChip ?? 0, PlayerCard = new PlayerCard { UserId = id, Card = { hand.Hole[id] } } };
            if (shown && !hand.Folded.Contains(id)) settled.HighCardMap[HandNames[scores[id] >> 20]] = new HighCardList { Cards = { hand.Hole[id] } };
            result.UserSettlementResult.Add(settled);
        }
        hand.Result = result;
        hand.Current = "";
        string done = hand.Id;
        Later(30000, () => { if (hand?.Id == done) { hand = null; StartHand(); } });   // when no client ends the hand (113)
    }

    // The value of the best five of the cards: the hand's category (HandNames) above bit 20, then the ranks that break ties.
    static int Best(List<Card> cards)
    {
        int best = 0;
        int n = cards.Count;
        if (n < 5) return Score(cards.Select(c => c.CardNumber == 1 ? 14 : c.CardNumber).ToList(), false) ;
        for (int a = 0; a < n; a++) for (int b = a + 1; b < n; b++) for (int c = b + 1; c < n; c++) for (int d = c + 1; d < n; d++) for (int e = d + 1; e < n; e++)
        {
            var five = new[] { cards[a], cards[b], cards[c], cards[d], cards[e] };
            best = Math.Max(best, Score(five.Select(x => x.CardNumber == 1 ? 14 : x.CardNumber).ToList(), five.All(x => x.Type == five[0].Type)));
        }
        return best;
    }

    static int Score(List<int> ranks, bool flush)
    {
        var groups = ranks.GroupBy(r => r).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
        var order = groups.Select(g => g.Key).ToList();
        var distinct = ranks.Distinct().OrderByDescending(r => r).ToList();
        int high = 0;
        if (distinct.Count == 5 && distinct[0] - distinct[4] == 4) high = distinct[0];
        else if (distinct.SequenceEqual(new[] { 14, 5, 4, 3, 2 })) high = 5;
        int category = high > 0 && flush ? 8 : groups[0].Count() == 4 ? 7 : groups[0].Count() == 3 && groups.Count > 1 && groups[1].Count() == 2 ? 6
            : flush ? 5 : high > 0 ? 4 : groups[0].Count() == 3 ? 3 : groups[0].Count() == 2 && groups.Count > 1 && groups[1].Count() == 2 ? 2 : groups[0].Count() == 2 ? 1 : 0;
        if (high > 0) order = new List<int> { high };
        int value = 0;
        for (int i = 0; i < 5; i++) value = value * 15 + (i < order.Count ? order[i] : 0);
        return category << 20 | value;
    }

    // ---- the link ----

    // Every 3 s each link whose 119 was answered gets the table's state (123), so that the client's heartbeat (10 s) sees
    // it alive.
    async Task KeepAlive()
    {
        while (true)
        {
            await Task.Delay(3000);
            lock (gate)
                foreach (var id in links.Where(l => l.Value.Ready).Select(l => l.Key).ToList())
                {
                    var control = new GlobalControl
                    {
                        IsStartGame = hand != null ? "yes" : "no", IsRoleAssignment = hand != null ? "yes" : "no", IsHaveShowdown = hand?.Over == true ? "yes" : "no",
                        IsCollectChips = hand != null && hand.RoundOver && !hand.Over ? "yes" : "no", HandId = hand?.Id ?? "0", AtPresentBotAction = Rounds[hand?.Round ?? 0],
                        CurrentGameBettingRound = hand?.Round ?? 0, CurrentChipNumber = Pot(), RemainingTimeOnDisplayBoard = DisplayBoard,
                        SendTimestamp = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow),
                    };
                    if (hand != null) control.PublicCard.Add(hand.Board);
                    foreach (var seat in Joined()) control.PlayerInfoHashMap[seat.UserId] = State(seat, id);
                    Send(id, new SendMessage { HandleNum = "1", ActionNum = "123", HandId = control.HandId, UserId = id, RoomId = Room(id), GlobalControlResp = new GlobalControlResp { GlobalControl = control } });
                }
        }
    }

    string Room(string id) => links.TryGetValue(id, out var link) ? link.RoomId : "";

    void Reply(string userId, SendMessage request, Action<SendMessage> fill, string action = null)
    {
        var message = new SendMessage { HandleNum = "1", ActionNum = action ?? request.ActionNum, HandId = request.HandId, UserId = userId, RoomId = request.RoomId, SessionId = request.SessionId };
        fill(message);
        Send(userId, message);
    }

    void Broadcast(Action<SendMessage> fill, string action, string except = null)
    {
        foreach (var id in links.Keys.Where(id => id != except).ToList())
        {
            var message = new SendMessage { HandleNum = "1", ActionNum = action, UserId = id, RoomId = Room(id) };
            fill(message);
            Send(id, message);
        }
    }

    void Send(string id, SendMessage message)
    {
        if (links.TryGetValue(id, out var link)) link.Out.Writer.TryWrite(message.ToByteArray());
    }

    void Later(int ms, Action action) => _ = Task.Delay(ms).ContinueWith(_ => { lock (gate) action(); });
}
