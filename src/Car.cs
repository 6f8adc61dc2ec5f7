// A road vehicle: moves like a train but never gets a control.
public class Car : Train {
}
